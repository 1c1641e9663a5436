/*
 * Writes and reads a text file of speaker channel types and their connection lists.
 * BuildConnections turns a boolean matrix into per-column index arrays, which WriteData emits
 * after a header of channel count, curve length and header option. ParseCurveData reads the same
 * layout back into a ChannelConnectionData and tells header variants apart by the first line.
 * ReadCurveValues then requires that the parsed data is of that type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace Calibration {
public class SpeakerConnectionFile : InstanceProvider {
    private int[][] channelConnections;

    static SpeakerConnectionFile() {
        Lanteno.Security.SignatureVerification.VerifyCaller();
    }

    /// <summary>
    /// Gives each column c an array of the row indices i where connectionMatrix[i, c] is true. For
    /// example, with true entries at [0,1] and [2,1], column 1 gets {0, 2} and column 0 gets an
    /// empty array.
    /// </summary>
    internal void BuildConnections(bool[,] connectionMatrix) {
        channelConnections = new int[connectionMatrix.GetUpperBound(1) + 1][];
        for (int c = 0; c < channelConnections.Length; c++) {
            var connected = new List<int>();
            for (int i = 0; i <= connectionMatrix.GetUpperBound(0); i++) {
                if (connectionMatrix[i, c]) {
                    connected.Add(i);
                }
            }
            channelConnections[c] = connected.ToArray();
        }
    }

    protected virtual void WriteData(System.IO.Stream stream, int curveLength, int[] channelIndices, Lanteno.MultEQ4.ChannelLocation[] channelLocations, int headerOption) {
        // The channel count is taken from the last entry of channelIndices plus one.
        int count = channelIndices[channelIndices.Length - 1] + 1;
        var writer = new System.IO.StreamWriter(stream);
        // A header line is written first only for a CryptoStream, which makes the reader take it
        // as the versioned format.
        if (stream is System.Security.Cryptography.CryptoStream) {
            writer.WriteLine(StringTable.LookupString(5743));
        }
        writer.WriteLine(count.ToString());
        writer.WriteLine(curveLength.ToString());
        writer.WriteLine(headerOption);
        for (int channel = 0, i = 0; channel < count; channel++) {
            var speakerType = ChannelMeasurements.GetSpeakerType(channel);
            writer.Write(((int)speakerType).ToString());
            // Channels of type ST_LFEc write only their type and do not advance i. With the types
            // A, ST_LFEc, B, channel 0 uses connection row 0 and channel 2 uses row 1.
            if (speakerType != Lanteno.MultEQ4.VSpeakerType.ST_LFEc) {
                for (int j = 0; j < channelConnections[i].Length; j++) {
                    writer.Write(StringTable.LookupString(866) + channelConnections[i][j]);
                }
                i++;
            }
            writer.WriteLine();
        }
        EqualizerFileIO.WriteCurveValues(curveLength, count, writer);
        writer.Flush();
        // Closing the writer also closes the stream, so the caller cannot write to it afterwards.
        writer.Close();
    }

    protected override EqCurveData ParseCurveData(System.IO.StreamReader reader) {
        var data = new ChannelConnectionData();
        string header = reader.ReadLine();
        // A first line without the marker prefix is taken as the legacy format, with the line
        // itself as the channel count. A line with the prefix must match one of two known headers
        // exactly, or an IOException is thrown.
        if (!header.StartsWith(StringTable.LookupString(5774))) {
            data.FileVersion = -1;
            data.ChannelCount = int.Parse(header);
        } else if (header.Equals(StringTable.LookupString(1028))) {
            data.FileVersion = 0;
            data.ChannelCount = int.Parse(reader.ReadLine());
        } else if (header.Equals(StringTable.LookupString(5743))) {
            data.FileVersion = 1;
            data.ChannelCount = int.Parse(reader.ReadLine());
        } else {
            throw new System.IO.IOException(StringTable.LookupString(5791));
        }
        data.CurveLength = int.Parse(reader.ReadLine());
        data.HeaderOption = int.Parse(reader.ReadLine());
        channelConnections = new int[data.ChannelCount][];
        data.Connections = new List<int[]>();
        data.SpeakerTypes = new Lanteno.MultEQ4.VSpeakerType[data.ChannelCount];
        for (int channel = 0; channel < data.ChannelCount; channel++) {
            string line = reader.ReadLine();
            char[] separators = { ' ' };
            // Splits on single spaces. The first token is the speaker type and the rest are
            // connection indices, so a line with only a type gives an empty array. Doubled spaces
            // would produce empty tokens that int.Parse rejects.
            var parts = line.Split(separators);
            data.SpeakerTypes[channel] = (Lanteno.MultEQ4.VSpeakerType)int.Parse(parts[0]);
            data.Connections.Add(new int[parts.Length - 1]);
            for (int i = 0; i < parts.Length - 1; i++) {
                data.Connections[channel][i] = int.Parse(parts[i + 1]);
            }
        }
        return data;
    }

    protected override void ReadCurveValues(CalibrationController controller, System.IO.StreamReader reader, EqCurveData data) {
        base.ReadCurveValues(controller, reader, data);
        // Runs after the base read. It throws an ArgumentException if data is null or is not a
        // ChannelConnectionData.
        if (data as ChannelConnectionData == null) {
            throw new ArgumentException(StringTable.LookupString(5991), StringTable.LookupString(6018));
        }
    }
}

public class ChannelConnectionData : EqCurveData {
    /// <summary>
    /// Holds one array per channel line, in file order, with the indices parsed after the speaker
    /// type.
    /// </summary>
    public List<int[]> Connections;

    static ChannelConnectionData() {
        Lanteno.Security.SignatureVerification.VerifyCaller();
    }
}
}
