/*
 * Internal view of the MultEQ settings, made of read-only flags, labels and arrays, a few
 * read-write properties, and write-only properties such as VolumeMode and TargetLevels, whose
 * values cannot be read back through this interface. ResetDefaults is its only method.
 */
using System;
using System.Collections.Generic;
using global::Lanteno.MultEQ4;

namespace Calibration;

internal interface IMultEQSettings
{
    DynamicVolumeMode VolumeMode { set; }

    string[] ChannelNames { get; }

    float[] TargetLevels { set; }

    bool IsLocked { get; }

    float ReferenceLevel { get; }

    bool HasSubwoofer { get; }

    IDictionary<ChannelLocation, string> LocationLabels { get; }

    float[] CrossoverFrequencies { set; }

    float[] FilterGains { get; }

    ToggleState OperationMode { set; }

    string[] MicNames { get; }

    bool CanSave { get; }

    float[] PeakLevels { get; }

    float[] Distances { get; }

    int[] Positions { get; }

    float[] Offsets { get; }

    int PositionCount { get; set; }

    bool UseAdvancedFilters { get; set; }

    string ProcessorName { get; }

    bool IsLicensed { get; }

    /// <summary>
    /// The array is jagged, so each inner array can have its own length.
    /// </summary>
    int[][] BandLengths { get; }

    Mrate3ConfigChoice Mrate3Choice { get; }

    int SubwooferCount { get; }

    float RefLevelOffset { set; }

    float[] TargetCurve { get; }

    float[] NoiseProfile { get; }

    void ResetDefaults();

    /// <summary>
    /// It is typed as the concrete Dictionary, unlike LocationLabels, which is an IDictionary.
    /// </summary>
    Dictionary<MultEQProScreen, string> ScreenNames { get; }

    bool IsCalibrated { get; }

    int ChannelCount { get; }

    float MaxLevel { get; }

    NoiseMode NoiseSetting { set; }

    int NoiseLevel { set; }

    bool ShowGraphs { get; }

    bool AllowTrim { get; }

    bool HasLogo { get; }

    bool UseStrictMode { get; }

    bool IsDetected { get; }

    bool CanAdjust { get; }

    bool ShowLabels { get; }

    bool IsMeasuring { get; }

    bool IsSaved { get; }

    bool IsDirty { get; }

    bool EnableAdvanced { get; }

    bool IsSupported { get; }

    string Title { get; }

    /// <summary>
    /// This is a property that returns an EventHandler delegate, not an event, so callers get the
    /// delegate to invoke but cannot subscribe through it.
    /// </summary>
    EventHandler ValueChanged { get; }

    DelayUnit TimeUnit { get; }

    string Label { get; }

    string Description { get; }

    bool IsEnabled { get; }

    bool IsVisible { get; }

    bool CanLoad { get; }

    bool IsReadOnly { get; }

    /// <summary>
    /// These are flags values, so each one may combine several FilterOptions bits.
    /// </summary>
    FilterOptions MinFilterOptions { get; }

    FilterOptions MaxFilterOptions { get; }

    bool AutoSelect { get; set; }
}
