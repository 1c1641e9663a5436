/*
 * Holds numerator and denominator coefficient lists for a filter, stored in read-only collections.
 * They are serialized through data contracts under the names Numerator and Denominator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Lanteno.Security;

namespace Lanteno.Dsp2
{
    [DataContract]
    public class Coefficients<T>
    {
        [DataMember(Name = "Numerator")]
        private readonly ReadOnlyCollection<T> _numerator;

        [DataMember(Name = "Denominator")]
        private readonly ReadOnlyCollection<T> _denominator;

        /// <summary>
        /// Both sequences are copied with ToArray, so later changes to the caller's collections do
        /// not show through. If either is null, the constructor throws.
        /// </summary>
        public Coefficients(IEnumerable<T> numerator, IEnumerable<T> denominator, float samplingRate)
        {
            if (numerator == null || denominator == null) throw new ArgumentNullException();
            _numerator = new ReadOnlyCollection<T>(numerator.ToArray());
            _denominator = new ReadOnlyCollection<T>(denominator.ToArray());
        }
        
        static Coefficients()
        {
            SignatureVerification.VerifyCaller();
        }

        public ReadOnlyCollection<T> Numerator
        {
            get { return _numerator; }
        }

        public ReadOnlyCollection<T> Denominator
        {
            get { return _denominator; }
        }
    }
}
