/*
 * Merges a set of float signals into one using fuzzy c-means clustering. The sample arrays of the
 * source buffers are clustered, and the resulting cluster centres are blended, each weighted by
 * its share of the total membership. Sampling rate, length, parity and kind are copied from the
 * first source at construction. The blend is computed lazily by the first CopySamplesTo call with
 * two or more sources and is cached until the source collection raises a change, which clears the
 * cache and raises a buffer-changed notification. Memberships start random, so recombining after a
 * change can give slightly different output for the same inputs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace AudioProcessing {
	partial class FuzzyClusterBuffer : Lanteno.Dsp2.BufferChangedBase, ISignal<float>, IBufferDescriptor, IChangeNotifier, IWeakEventListener {

		const int Fuzziness = 2; 
		const int MaxIterations = 100; 
		const float ConvergenceThreshold = 0.00001F; //Smallest decrease of the objective that keeps the iteration going

		readonly App.TrackedCollectionBase<float[]> bufferSamples;
		float[] combinedSamples;

		float samplingRate;
		BufferKind bufferType;

		int length;
		bool isEven;
		/// <summary>
		/// Shared by every instance; it supplies the random starting memberships drawn in
		/// CreateRandomMembership.
		/// </summary>
		static readonly Random random = new Random();

		internal FuzzyClusterBuffer(IEnumerable<ISignal<float>> buffers) {
			if (buffers == null) {
				throw new ArgumentNullException("buffers");
			}
			// At least one source is required because the descriptor properties below are all
			// copied from the first one.
			if (buffers.Count() < 1) {
				throw new ArgumentException("A mess of buffers must contain a non-zero number of buffers", "buffers");
			}

			ISignal<float> bufferExemplar = buffers.First();

			SamplingRate = bufferExemplar.SamplingRate;
			IsEven = bufferExemplar.IsEven;
			Length = bufferExemplar.Length;
			BufferType = bufferExemplar.BufferType;

			// Each source signal is projected to its sample array through GetBufferSamples. The
			// weak-event registration below routes later collection changes to ReceiveWeakEvent
			// without the collection keeping this object alive.
			bufferSamples = App.ObservableExtensions.ProjectObservable<ISignal<float>, float[]>(buffers, GetBufferSamples);
			CollectionChangedEventManager.AddListener((INotifyCollectionChanged)bufferSamples, this);
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			// Any change to the buffer set drops the cache; the next CopySamplesTo call recombines
			// from scratch.
			combinedSamples = null;
			RaiseBufferChanged();
			return true;
		}

		public float SamplingRate {
			get { return samplingRate; }
			private set { samplingRate = value; }
		}

		public bool IsConstant {
			// ReSharper disable once ConvertPropertyToExpressionBody
			get { return false; }
		}

		public BufferKind BufferType {
			get { return bufferType; }
			private set { bufferType = value; }
		}

		public int Length {
			get { return length; }
			private set { length = value; }
		}

		public bool IsEven {
			get { return isEven; }
			private set { isEven = value; }
		}

		public float[] GetSamples() {
			// With no sources left, the result is an impulse of the stored Length and sampling
			// rate.
			if (!bufferSamples.Any()) {
				return SampledSignal.CreateImpulse(Length, SamplingRate).GetSamples();
			} else {
				// The array is sized from the first source's sample count, not from Length.
				float[] samples = new float[bufferSamples.First().Length];
				CopySamplesTo(samples);
				return samples;
			}
		}

		public void CopySamplesTo(float[] data) {
			if (data.Length < Length) {
				throw new ArgumentException("The scratch buffer is too small to hold the data in this buffer", "data");
			}

			if (!bufferSamples.Any()) {
				// Matches the impulse case, but only the first element is written; the rest of
				// data keeps whatever it held.
				data[0] = 1.0F;
				return;
			} else if (bufferSamples.Count() == 1) {
				// A single source needs no clustering and is copied directly.
				Array.Copy(bufferSamples.First(), data, Math.Min(bufferSamples.First().Length, data.Length));
				return;
			}

			// The blend is rebuilt only after ReceiveWeakEvent has cleared the cache. The fresh
			// array starts at zero, which CombineBuffers relies on when it accumulates into it.
			if (combinedSamples == null) {
				combinedSamples = new float[bufferSamples.First().Length];
				CombineBuffers(bufferSamples.ToArray(), combinedSamples);
			}

			Array.Copy(combinedSamples, data, Math.Min(bufferSamples.First().Length, data.Length));
		} 

		/// <summary>
		/// Rounds the square root up, for example 5 buffers give ceil(2.236) = 3 clusters and 4
		/// buffers give 2.
		/// </summary>
		private static int GetClusterCount(int bufferCount) {
			return (int)Math.Ceiling(Math.Sqrt(bufferCount));
		}

		unsafe private static void CombineBuffers(float[][] buffers,
			float[] combined) {
			int bufferCount = buffers.Length;
			int clusterCount = GetClusterCount(bufferCount);
			float bestError = float.MaxValue;
			var clusterWeights = new float[clusterCount];
			float totalWeight = 0.0F;

			float[,] bestMembership = null;
			float[][] bestCentres = null;

			// Five random restarts are made, and the memberships and centres with the lowest final
			// objective are kept.
			for (int attempt = 0; attempt < 5; attempt++) {
				var membership = CreateRandomMembership(clusterCount, bufferCount);
				float error; 
				var centres = RunClustering(buffers, membership, out error);
				if (error < bestError) {
					bestError = error;
					bestMembership = membership;
					bestCentres = centres;
				}
			}

			// A cluster's weight is the sum of its memberships over all buffers. Each buffer's
			// memberships are normalised to one, so totalWeight is about the buffer count; with
			// weights 3 and 1, the centres contribute 0.75 and 0.25.
			for (int cluster = 0; cluster < clusterCount; cluster++) {
				for (int buffer = 0; buffer < bufferCount; buffer++) {
					clusterWeights[cluster] += bestMembership[cluster, buffer];
				}
				totalWeight += clusterWeights[cluster];
			}

			fixed (float* result = combined)
			{
				for (int centreIndex = 0; centreIndex < bestCentres.Length; centreIndex++) //Iterate over the characteristic vectors
				{
					fixed (float* vector = bestCentres[centreIndex]) //Scale each characteristic vector by a term of the weight vector
					{
						var status = IppLibrary.AddProductC(vector, clusterWeights[centreIndex] / totalWeight, result, combined.Length); //Scale the vector by the weight
					}
				}
			}
		}

		internal static float[,] CreateRandomMembership(int clusterCount, int bufferCount) {
			var membership = new float[clusterCount, bufferCount];

			for (int buffer = 0; buffer < bufferCount; buffer++) {
				float sum;

				// Draws are repeated only if every value for this buffer came out zero, which
				// would make the division below impossible.
				do {
					sum = 0.0F;
					for (int cluster = 0; cluster < clusterCount; cluster++) {
						membership[cluster, buffer] = (float)random.NextDouble();
						sum += membership[cluster, buffer];
					}
				} while (sum == 0.0F);

				// Normalises the buffer's column to sum to one, so draws of 0.2 and 0.6 become
				// 0.25 and 0.75.
				for (int cluster = 0; cluster < clusterCount; cluster++) {
					membership[cluster, buffer] = membership[cluster, buffer] / sum;
				}
			}

			return membership;
		}

		static float[] GetBufferSamples(ISignal<float> buffer) {
			return buffer.GetSamples();
		}

		internal static float[][] RunClustering(float[][] buffers, float[,] membership, out float error) {
			var centres = new float[membership.GetLength(0)][];
			int sampleCount = buffers[0].Length;
	
			for (int cluster = 0; cluster < centres.Length; cluster++) {
				centres[cluster] = new float[sampleCount];
			}
			error = float.MaxValue;
			float previousError; 
			int iteration = 0;

			// The first pass always continues, because previousError starts at float.MaxValue. The
			// loop stops once the objective stops falling by at least the threshold, rises, or
			// after 100 passes.
			do {
				previousError = error;
				error = UpdateClusters(buffers, membership, centres);
				iteration++;
			} while (iteration < MaxIterations && previousError - error >= ConvergenceThreshold);

			return centres;
		}

		unsafe private static float UpdateClusters(float[][] buffers,
			float[,] membership, float[][] centres) {
			int clusterCount = centres.Length;
			int bufferCount = buffers.Length;
			int sampleCount = buffers[0].Length;
			var weightedMembership = new float[clusterCount, bufferCount];
			var inverseDistances = new float[clusterCount, bufferCount];
			var membershipSums = new float[clusterCount];
			var inverseDistanceSums = new double[bufferCount];

			for (int cluster = 0; cluster < clusterCount; cluster++) {
				for (int buffer = 0; buffer < bufferCount; buffer++) {
					// Memberships are squared, matching a fuzziness exponent of 2, and each centre
					// becomes the average of the buffers weighted by these squares.
					weightedMembership[cluster, buffer] = (float)Math.Pow(membership[cluster, buffer], 2);
					membershipSums[cluster] += weightedMembership[cluster, buffer];
				}
			}

			for (int centreIndex = 0; centreIndex < clusterCount; centreIndex++) {
				fixed (float* result = centres[centreIndex]) {
					var status = IppLibrary.Zero(result, sampleCount); //Clear the cluster centre
					// A cluster with no membership keeps the all-zero centre cleared just above.
					if (membershipSums[centreIndex] != 0.0F) {
						for (int buffer = 0; buffer < bufferCount; buffer++) {
							fixed (float* partition = buffers[buffer]) {
								var addStatus = IppLibrary.AddProductC(partition, weightedMembership[centreIndex, buffer] / membershipSums[centreIndex], result, sampleCount); //Scale each partition by a term of the weight vector and accumulate the results in the result vector
							} //partition - fix
						}
					}
				} //result - fix
			}

			{
				var distances = ComputeDistances(buffers, centres);
				var objective = 0.0F;

				for (int buffer = 0; buffer < bufferCount; buffer++) {
					inverseDistanceSums[buffer] = 0.0F;
					for (int cluster = 0; cluster < clusterCount; cluster++) {
						// The objective sums squared distance times squared membership, using the
						// centres just computed and the memberships that produced them.
						objective += (float)Math.Pow(distances[cluster, buffer], 2) * weightedMembership[cluster, buffer];
						// A buffer lying exactly on a centre gets the largest float as its inverse
						// distance. Sums are kept in double so they stay finite, and that
						// cluster's membership comes out near one.
						if (distances[cluster, buffer] == 0.0F) {
							inverseDistances[cluster, buffer] = float.MaxValue;
						} else {
							inverseDistances[cluster, buffer] = (float)Math.Pow(distances[cluster, buffer], -2);
						}
						inverseDistanceSums[buffer] += inverseDistances[cluster, buffer];
					}
				}

				for (int cluster = 0; cluster < clusterCount; cluster++) {
					for (int buffer = 0; buffer < bufferCount; buffer++) {
						if (inverseDistanceSums[buffer] == 0.0D) {
							membership[cluster, buffer] = float.MaxValue;
						} else {
							// Membership is the buffer's inverse squared distance to this centre
							// divided by the sum over all centres. For example, distances 1 and 2
							// give 1 and 0.25, normalised to 0.8 and 0.2.
							membership[cluster, buffer] = (float)(inverseDistances[cluster, buffer] / inverseDistanceSums[buffer]);
						}
					}
				}

				return objective;
			}
		}
	} 
} 
