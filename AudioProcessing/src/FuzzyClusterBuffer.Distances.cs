using System;

namespace AudioProcessing {
	partial class FuzzyClusterBuffer {
		/// <summary>
		/// Euclidean distance of every buffer from every cluster centre, indexed [cluster, buffer].
		/// </summary>
		internal static float[,] ComputeDistances(float[][] buffers, float[][] centres) {
			var distances = new float[centres.Length, buffers.Length];
			for (int cluster = 0; cluster < centres.Length; cluster++) {
				for (int buffer = 0; buffer < buffers.Length; buffer++) {
					double sum = 0.0;
					for (int i = 0; i < centres[cluster].Length; i++) {
						double difference = buffers[buffer][i] - centres[cluster][i];
						sum += difference * difference;
					}
					distances[cluster, buffer] = (float)Math.Sqrt(sum);
				}
			}
			return distances;
		}
	}
}
