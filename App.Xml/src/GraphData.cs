using System.Collections.Generic;

namespace App.Xml {
    /// <summary>
    /// The curves a report draws: one series of values per series name, index (channel) and
    /// resolution (microphone position). SampleCount is how many indices the charts scan.
    /// </summary>
    public class GraphData
    {
        private readonly Dictionary<string, float[]> series = new Dictionary<string, float[]>();

        public int SampleCount { get; set; }

        public int SampleRate { get; set; }

        public void AddCurve(string name, int index, int resolution, float[] values)
        {
            series[Key(name, index, resolution)] = values;
        }

        /// <summary>
        /// The series stored under name, index and resolution, or null when there is none.
        /// </summary>
        public float[] GetSeries(string name, int index, int resolution)
        {
            float[] values;
            series.TryGetValue(Key(name, index, resolution), out values);
            return values;
        }

        private static string Key(string name, int index, int resolution)
        {
            return name + "\n" + index + "\n" + resolution;
        }
    }
}
