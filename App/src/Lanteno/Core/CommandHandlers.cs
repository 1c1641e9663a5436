using App;

namespace Lanteno.Core
{
	/// <summary>The work of a Command: gets the command, the argument and the command's parameter.</summary>
	public delegate bool ExecuteHandler(Command command, object args, object param);

	/// <summary>Decides whether a Command can run, given the command and its parameter.</summary>
	public delegate bool CanExecuteHandler(Command command, object param);

	public delegate void ExecutedEventHandler(object sender, CommandExecutedEventArgs e);
}
