/*
 * Holds a device and its name as a read-only pair whose equality and hash code depend on both
 * values, so pairs built from equal components match in comparisons and in hash-based collections.
 * The fields are set once in the constructor and only read after that.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Lanteno.MultEQ4;
using Lanteno.Security;

namespace App.Calibration {
    /// <summary>
    ///   Immutable pair of a device and its name.
    /// </summary>
    internal sealed class DeviceNamePair<TDevice, TName> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TDevice device;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TName name;

        [System.Diagnostics.DebuggerHidden]
        public DeviceNamePair(TDevice device, TName name) {
            this.device = device;
            this.name = name;
        }

        public TDevice Device
        {
            [System.Diagnostics.DebuggerHidden]
            get { return device; }
        }

        public TName Name
        {
            [System.Diagnostics.DebuggerHidden]
            get { return name; }
        }

        [System.Diagnostics.DebuggerHidden]
        public override string ToString()
        {
            StringBuilder there = new StringBuilder();
            there.Append("KeyValuePair { Device = ");
            there.Append(device);
            there.Append(", Name = ");
            there.Append(name);
            there.Append(" }");
            return there.ToString();
        }

        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value)
        {
            // The as-cast gives null for null input or for any other type, including a pair with
            // different type arguments, and that path returns false. The default comparers let a
            // null component compare equal to another null.
            DeviceNamePair<TDevice, TName> there = value as DeviceNamePair<TDevice, TName>;
            if ((there != null) && EqualityComparer<TDevice>.Default.Equals(device, there.device))
                return EqualityComparer<TName>.Default.Equals(name, there.name);
            return false;
        }

        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode()
        {
            // Folds both component hashes into a fixed seed by multiply-and-add; unchecked lets
            // the products wrap on overflow instead of throwing.
            int hashCode = 949804911;
            hashCode = unchecked(-1521134295 * hashCode + (EqualityComparer<TDevice>.Default.GetHashCode(device)));
            hashCode = unchecked(-1521134295 * hashCode + (EqualityComparer<TName>.Default.GetHashCode(name)));
            return hashCode;
        }
    }
}
