/*
 * A named ICommand that runs an ExecuteHandler with the call's argument and a parameter fixed at
 * construction. It catches any exception and reports the outcome as a CommandResult through the
 * Executed event. CanExecute asks an optional CanExecuteHandler and otherwise returns a stored
 * flag, which SetCanExecute changes and announces through CanExecuteChanged.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using App;

namespace Lanteno.Core
{
	[DataContract]
	public class Command : ICommand
	{
		#region Private Fields

		/// <summary>
		/// Only the delegate, name and parameter are data members; the event handlers, the test
		/// delegate and the flag are not serialized.
		/// </summary>
		[DataMember(Name = "Delegate")]
		private ExecuteHandler _delegate;

		[DataMember(Name = "Name")]
		private string _name;

		[DataMember(Name = "Param")]
		private object _param;

		private ExecutedEventHandler _commandResultEvent;
		private CanExecuteHandler _commandCanExecuteDelegate;

		private EventHandler _eventHandler;

		private bool _executeableState = true;

		#endregion

		#region Public Constructors

		public Command(string name, ExecuteHandler commandDelegate, object commandParam)
		{
			_name = name;
			_param = commandParam;
			_delegate = commandDelegate;
		}

		public Command(string name, ExecuteHandler commandDelegate, object commandParam, bool canExecute)
			: this(name, commandDelegate, commandParam)
		{
			_executeableState = canExecute;
		}

		public Command(string name, ExecuteHandler commandDelegate, object commandParam, CanExecuteHandler canExecuteTest)
			: this(name, commandDelegate, commandParam)
		{
			// When a test delegate is given, CanExecute ignores the flag, although SetCanExecute
			// still raises CanExecuteChanged.
			_commandCanExecuteDelegate = canExecuteTest;
		}

		#endregion

		#region Public Properties

		public string Name
		{
			get { return _name; }
		}

		public object Param
		{
			get { return _param; }
		}

		#endregion

		#region Events

		public event ExecutedEventHandler Executed
		{
			add
			{
				// A handler already in the list is not added again, so it runs once per execution.
				if (this._commandResultEvent == null || !this._commandResultEvent.GetInvocationList().Contains(value))
				{
					this._commandResultEvent += value;
				}
			}

			remove
			{
				this._commandResultEvent -= value;
			}
		}

		private void RaiseCommandResultEvent(CommandResult commandResult)
		{
			if (this._commandResultEvent != null)
			{
				this._commandResultEvent(this, new CommandExecutedEventArgs(commandResult));
			}
		}

		#endregion

		#region ICommand Members

		public bool CanExecute(object parameter)
		{
			if (_commandCanExecuteDelegate != null)
			{
				// The test receives the stored parameter, not the one passed to CanExecute.
				return _commandCanExecuteDelegate(this, _param);
			}
			else
			{
				return _executeableState;
			}
		}

		public void SetCanExecute(bool executeableState)
		{
			// The event fires only when the flag actually changes.
			if (executeableState != _executeableState)
			{
				_executeableState = executeableState;

				OnCanExecuteChanged();
			}
		}

		public event EventHandler CanExecuteChanged
		{
			add
			{
				// Lock-free add: the combine is retried until CompareExchange finds _eventHandler
				// unchanged by another thread since it was read.
				EventHandler handler = _eventHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = handler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					handler = Interlocked.CompareExchange(ref _eventHandler, value2, eventHandler2);
				} while (handler != eventHandler2);
			}
			remove
			{
				EventHandler handler = _eventHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = handler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					handler = Interlocked.CompareExchange(ref _eventHandler, value2, eventHandler2);
				} while (handler != eventHandler2);
			}
		}

		#endregion

		public void OnCanExecuteChanged()
		{
			// The local copy keeps the null check and the call on the same list if another thread
			// unsubscribes in between.
			EventHandler handler = _eventHandler;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}

		public void Execute(object args)
		{
			CommandResult result = new CommandResult();

			try
			{
				// The handler gets the command, the call's argument and the stored parameter, and
				// its return value becomes Success.
				result.Success = _delegate(this, args, _param);
			}
			catch (System.Exception exception)
			{
				result.Success = false;
				result.Exception = exception;
			}

			// The result is raised whether or not the handler threw; the exception is reported,
			// not rethrown.
			this.RaiseCommandResultEvent(result);
		}
	}

	[DataContract]
	public class CommandResult
	{
		#region Private Fields

		[DataMember(Name = "Success")]
		private bool _success;

		[DataMember(Name = "Exception")]
		private System.Exception _exception;

		#endregion

		#region Public Constructors

		public CommandResult()
		{
		}

		#endregion

		#region Public Properties

		public bool Success
		{
			get { return _success; }
			set { _success = value; }
		}

		public System.Exception Exception
		{
			get { return _exception; }
			set { _exception = value; }
		}

		#endregion
	}
}
