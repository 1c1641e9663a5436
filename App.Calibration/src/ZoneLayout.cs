/*
 * Lists the zone arrangements none, single, dual and multi as zero to three.
 */
using System;

namespace App.Calibration {
    public enum ZoneLayout
    {
        None = 0,

        Single = 1,

        Dual = 2,

        Multi = 3,
    }
}
