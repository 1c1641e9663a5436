/*
 * Keeps a named, data-contract-serializable collection of acoustic measurements together with a
 * round counter. Changing and changed notifications are raised around each property update. On
 * first access it lazily builds a filtered read-only view of the log-chirp measurements and caches
 * it. Channels is derived from that view as the distinct output channels.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using Lanteno.Core;
using Lanteno.HardwareApi;
using Lanteno.Security;
using Analysis;
using App;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    [DataContract]
    public class MeasurementSet : ObservableCollection<AcousticMeasurement>, IMeasurementCollection, INotifyPropertyChanged, INotifyPropertyChanging, IChannelCollection
    {
        internal MeasurementSet(string name)
        {
            _name = name;
        }

        static MeasurementSet()
        {
            SignatureVerification.VerifyCaller();
        }

        [DataMember(Name="Name")]
        private string _name;
        public string Name
        {
            set
            {
                RaisePropertyChanging(() => Name, value);
                this._name = value;
                RaisePropertyChanged(() => Name);
            }
            get
            {
                return _name;
            }
        }

        [DataMember(Name="MeasurementRound")]
        private int _measurementRound = 1; // Remembers the next round.  Start at 1
        public int MeasurementRound
        {
            get { return _measurementRound; }
        }
        public void IncrementMeasurementRound()
        {
            // Listeners receive the value the counter is about to take before it is stored.
            RaisePropertyChanging(() => MeasurementRound, _measurementRound + 1);
            _measurementRound++;
            RaisePropertyChanged(() => MeasurementRound);
        }


        ReadOnlyObservableCollection<AcousticMeasurement> acousticMeasurements;
        internal ReadOnlyObservableCollection<AcousticMeasurement> AcousticMeasurements
        {
            get
            {
                // Built on the first access and reused afterwards.
                return acousticMeasurements ?? (acousticMeasurements = 
                    ObservableExtensions.FilterObservable(
                    this, x => x.SignalType == MeasurementSignalType.LogChirp));
            }
        }

		#region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        protected void RaisePropertyChanging<T>(Expression<Func<T>> propertyName, object newValue)
        {
            // Passes the current handlers, the property expression, the proposed value and this
            // collection as sender to a shared helper.
            NotifyPropertyChangingBase.RaisePropertyChanging(this.PropertyChanging, propertyName, newValue, this);
        }

		#endregion

        

        public void CompleteAll()
        {
            foreach (var item in this)
            {
                // Calls RemapInputChannel on each measurement in collection order.
                item.RemapInputChannel();
            }
        }

        private void RaisePropertyChanged<T>(Expression<Func<T>> propertyName)
        {
            // The property name comes from the lambda through GetDynamicMemberName and is raised
            // through the base collection's PropertyChanged.
            OnPropertyChanged(new PropertyChangedEventArgs(ExpressionExtensions.GetDynamicMemberName(propertyName)));
        }


        IEnumerable<Channel> channels;
        public IEnumerable<Channel> Channels
        {
            get
            {
                // The cached LINQ query is deferred, so every enumeration reruns Select and
                // Distinct over the current log-chirp view.
                return channels ??
                    (channels = AcousticMeasurements.Select(a => a.OutputChannel).Distinct());
            }
        }

        
    }
}
