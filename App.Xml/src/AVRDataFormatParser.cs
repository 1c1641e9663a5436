using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;

namespace App.Xml
{
	/// <summary>
	/// Fills the report templates with the values of the loaded Xml data and returns
	/// the finished text.
	/// </summary>
	public class LabelTemplate
	{
		/// <summary>
		/// Maximum number of channels taken over when the record limit is applied.
		/// Actual value: 2147483647 / 0x7fffffff / Int32.MaxValue
		/// </summary>
		private const int MaxLantenoChannels = Int32.MaxValue;
		
		/// <summary>
		/// Number of channel blocks written per table row.
		/// Actual value: 8
		/// </summary>
		private const int MaxNeighboursPerChannel = 8;

		/// <summary>
		/// Whether the number of channels taken over is limited.
		/// </summary>
		public enum RecordLimit
		{
			Limited = 0,
			Unlimited = 1
		}
		
		/// <summary>
		/// Tags of the report templates.
		/// </summary>
		private const string
			CertDir = "{CertDir}",
			Installer = "{Installer}",
			Micposition_idx = "{Positions}",
			Customer = "{Customer}",
			Graphs = "{Graphs}",
			IfDraftBegin = "{IfDraft}",
			IfDraftEnd = "{EndIfDraft}";
		
		/// <summary>
		/// Tags around the manufacturer logo section.
		/// </summary>
		private const string
			MFrNameIfBegin = "{MfrLogo}",
			MFrNameIfEnd = "{EndMfrLogo}";
		
		/// <summary>
		/// Tags of a channel block.
		/// </summary>
		private const string
			Channelname = "{Channel}",
			Graphname = "{ChannelLocation}",
			PrintBeforeGraph = "{PrintBeforeGraph}",
			PrintAfterGraph = "{PrintAfterGraph}",
			ScreenBeforeGraph = "{ScreenBeforeGraph}",
			ScreenAfterGraph = "{ScreenAfterGraph}",
			Speakerdistance = "{Distance}",
			DistanceUnit = "{DistanceUnit}",
			Noisetrim = "{Trim}",
			Crossover = "{Crossover}";
			
		/// <summary>
		/// The Xml data the report is filled from.
		/// </summary>
		XmlNodeWrapper myDataData;
		
		/// <summary>
		/// The graph created by CreateGraph.
		/// </summary>
		SpectrumChart myImage;
		
		/// <summary>
		/// The value set through InstallerName.
		/// </summary>
		string myInstallerName;
		
		/// <summary>
		/// The directory that holds the template files.
		/// </summary>
		string myBaseFileNames;
		
		/// <summary>
		/// Whether the channel count is limited.
		/// </summary>
		RecordLimit myRecordLimit;
		
		/// <summary>
		/// If we are generating Draft data, this is true, else false.
		/// </summary>
		bool myIsDraft;
		
		/// <summary>
		/// Substitution tables of the channels, one per channel.
		/// </summary>
		ArrayList myChannelData = new ArrayList();

		/// <summary>
		/// Constructor to create a LabelTemplate ready to fill in the provided data.
		/// </summary>
		public LabelTemplate(XmlNodeWrapper dataDataReference, RecordLimit recordLimit)
		{
			// The wrapper is stored as a reference, so later changes to that data show up in the
			// report.
			this.myDataData = dataDataReference;
			this.myRecordLimit = recordLimit;
		}
		
		/// <summary>
		/// Creates the graph of the provided data in the provided colours.
		/// </summary>
		public void CreateGraph(GraphData graphData, Color firstColor, Color secondColor)
		{
			// The draft flag is read now, so IsDraft must be set before CreateGraph for the graph
			// to match the report.
			this.myImage = new SpectrumChart(graphData, this.myIsDraft, firstColor, secondColor, false);
		}
		
		/// <summary>
		/// The graph created by CreateGraph.
		/// </summary>
		public SpectrumChart Image
		{
			get
			{
				return this.myImage;
			}
		}
		
		/// <summary>
		/// Whether a Draft report is generated.
		/// </summary>
		public bool IsDraft
		{
			get
			{
				return this.myIsDraft;
			}
			set
			{
				this.myIsDraft = value;
			}
		}
		
		/// <summary>
		/// Miscellaneous accessor: set the installer value written into the report.
		/// </summary>
		public string InstallerName
		{
			set
			{
				this.myInstallerName = value;
			}
		}

		/// <summary>
		/// Miscellaneous accessor: set the directory that we can find the template
		/// base files under.
		/// </summary>
		public string TemplateDirectory
		{
			set
			{
				this.myBaseFileNames = value;
			}
		}

		/// <summary>
		/// Fills the header template with the loaded data and returns the finished text.
		/// </summary>
		public string BuildLabel()
		{
			System.Text.StringBuilder header = new System.Text.StringBuilder(this.FetchBaseFile(ResourceStrings.ReadString(1)));
			header = header.Replace(CertDir, this.myInstallerName);

			// Draft keeps the manufacturer logo section's content and drops only its two tags.
			// Otherwise the whole section is cut out, both tags included.
			if (this.myIsDraft)
			{
				header.Replace(MFrNameIfBegin, "");
				header.Replace(MFrNameIfEnd, "");
			}
			else
			{
				string str = header.ToString();
				int nIndex = str.IndexOf(MFrNameIfBegin);

				if (nIndex >= 0)
				{
					int nIndex2 = str.IndexOf(MFrNameIfEnd, nIndex);
					// If there is no end tag after the begin tag, nothing is removed and both tags
					// stay in the text.
					if (nIndex2 > 0)
					{
						// The length covers the end tag too. With the begin tag at 10 and the end
						// tag at 40, this removes 40 - 10 + 11 = 41 characters.
						int nRemoveSize = nIndex2 - nIndex + MFrNameIfEnd.Length;
						header.Remove(nIndex, nRemoveSize);
					}
				}
			}

			header.Replace(Installer, this.myDataData.GetText(ResourceStrings.ReadString(120)));
			header.Replace(ResourceStrings.ReadString(139), this.myDataData.GetText(ResourceStrings.ReadString(160)));

			// A value of 1 keeps this section's content. Any other value removes the section when
			// both its tags are found.
			if (this.myDataData.GetInt(ResourceStrings.ReadString(177)) == 1)
			{
				header.Replace(ResourceStrings.ReadString(198), "");
				header.Replace(ResourceStrings.ReadString(217), "");
			}
			else
			{
				string str2 = header.ToString();
				int nIndex3 = str2.IndexOf(ResourceStrings.ReadString(198));

				if (nIndex3 >= 0)
				{
					int nIndex4 = str2.IndexOf(ResourceStrings.ReadString(217), nIndex3);
					if (nIndex4 > 0)
					{
						int nRemoveSize2 = nIndex4 - nIndex3 + MFrNameIfEnd.Length;
						header.Remove(nIndex3, nRemoveSize2);
					}
				}
			}

			header.Replace(ResourceStrings.ReadString(242), this.myDataData.GetText(ResourceStrings.ReadString(265)));

			XmlNodeWrapper[] pMic = this.myDataData.SelectNodes(ResourceStrings.ReadString(284));

			string graphFormat;
			string afterGraphFormat;
			// The record limit decides which pair of graph format strings every channel block
			// uses.
			if (this.myRecordLimit == RecordLimit.Limited)
			{
				graphFormat = ResourceStrings.ReadString(317);
				afterGraphFormat = ResourceStrings.ReadString(434);
			}
			else
			{
				graphFormat = ResourceStrings.ReadString(553);
				afterGraphFormat = ResourceStrings.ReadString(608);
			}

			int channelPositionNumber = 0;
			for (int i = 0 ; i < pMic.Length ; i++)
			{
				// Only the channels actually taken over count towards the limit. Skipped entries
				// do not.
				if (this.myRecordLimit == RecordLimit.Limited && channelPositionNumber >= LabelTemplate.MaxLantenoChannels)
					break;

				XmlNodeWrapper pMic_i = pMic[i];
				int micPosition = pMic_i.GetInt(ResourceStrings.ReadString(665));
				string locationText = pMic_i.GetText(ResourceStrings.ReadString(678));

				// Entries whose location is "Dummy", or whose state is "NO", get no channel block.
				if (locationText != "Dummy")
				{
					string stateText = pMic_i.GetText(ResourceStrings.ReadString(722));
					if (stateText != "NO")
					{
						channelPositionNumber++;
					
						Hashtable channelPositionSubstitution = new Hashtable();

						// In the format strings, {0} is the schema name, {1} is the mic position
						// and {2} is the fixed value 32.
						channelPositionSubstitution[ResourceStrings.ReadString(768)] = String.Format(graphFormat, "SCHEMA_RESPONCEANDINVERTERS", micPosition, 32);
						channelPositionSubstitution[ResourceStrings.ReadString(816)] = String.Format(graphFormat, "SCHEMA_INVERTERCALIBRATIONLAYOUT", micPosition, 32);

						channelPositionSubstitution[ResourceStrings.ReadString(860)] = String.Format(afterGraphFormat, "SCHEMA_RESPONCEANDINVERTERS", micPosition, 32);
						channelPositionSubstitution[ResourceStrings.ReadString(887)] = String.Format(afterGraphFormat, "SCHEMA_INVERTERCALIBRATIONLAYOUT", micPosition, 32);
					
						channelPositionSubstitution[ResourceStrings.ReadString(678)] = this.GetLocationName(locationText);
						// The float is written with the current culture, so the decimal separator
						// follows the machine's settings.
						channelPositionSubstitution[ResourceStrings.ReadString(912)] = pMic_i.GetFloat(ResourceStrings.ReadString(912)).ToString();
						channelPositionSubstitution[ResourceStrings.ReadString(929)] = pMic_i.GetText(ResourceStrings.ReadString(929));
						channelPositionSubstitution[ResourceStrings.ReadString(954)] = pMic_i.GetFloat(ResourceStrings.ReadString(954)).ToString();
						channelPositionSubstitution[ResourceStrings.ReadString(963)] = pMic_i.GetText(ResourceStrings.ReadString(963));

						// Each call adds to the list and never clears it. Calling BuildLabel twice
						// on one instance repeats every channel.
						this.myChannelData.Add(channelPositionSubstitution);
					}
				}
			}

			// Channel blocks are built only after all channels have been collected, because the
			// row breaks depend on the running count.
			header.Replace(Micposition_idx, this.BuildChannelBlocks());
			
			return header.ToString();
		}
		
		/// <summary>
		/// Fills one channel block per collected channel into the repeated template and
		/// starts a new table row after every MaxNeighboursPerChannel blocks.
		/// </summary>
		private string BuildChannelBlocks()
		{
			System.Text.StringBuilder returnValue = new System.Text.StringBuilder();

			string repeatedData = this.FetchBaseFile(ResourceStrings.ReadString(999));
			string summaryLocations2Block = this.FetchBaseFile(ResourceStrings.ReadString(1028));
			
			int currentBlocksInProcess = 0;

			int n = 0;
			while (n < this.myChannelData.Count)
			{
				//Grab a block of data
				System.Text.StringBuilder thisBlockBuilder = new System.Text.StringBuilder(repeatedData);
				thisBlockBuilder.Replace(LabelTemplate.CertDir, this.myInstallerName);

				string thisBlockString = thisBlockBuilder.ToString();

				// The pattern is greedy and "." does not match a newline. On one line it takes
				// everything from the first "{" to the last "}": in "{A} x {B}" the whole text is
				// one match.
				System.Text.RegularExpressions.Regex regexPattern = new System.Text.RegularExpressions.Regex(@"\{.+\}");
				// This also throws when the repeated template could not be read, since an empty
				// text has no tag. It is reached only when at least one channel exists.
				if (!regexPattern.IsMatch(thisBlockString))
				{
					throw new System.ApplicationException("Not a formatting error!");
				}

				//Perform template substitution to the data in this block
				do
				{
					Hashtable channelPositionSubstitution = (Hashtable)this.myChannelData[n];

					System.Text.StringBuilder substitutionBlock = new System.Text.StringBuilder(summaryLocations2Block);

					//Harvest the data onto the template
					substitutionBlock.Replace(ResourceStrings.ReadString(1133), (string)channelPositionSubstitution[ResourceStrings.ReadString(678)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1168), (string)channelPositionSubstitution[ResourceStrings.ReadString(768)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1205), (string)channelPositionSubstitution[ResourceStrings.ReadString(816)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1240), (string)channelPositionSubstitution[ResourceStrings.ReadString(860)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1279), (string)channelPositionSubstitution[ResourceStrings.ReadString(887)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1316), (string)channelPositionSubstitution[ResourceStrings.ReadString(912)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1337), (string)channelPositionSubstitution[ResourceStrings.ReadString(929)]);
					substitutionBlock.Replace(ResourceStrings.ReadString(1366), (string)channelPositionSubstitution[ResourceStrings.ReadString(954)]);
					
					string channelPositions_ = (string)channelPositionSubstitution[ResourceStrings.ReadString(963)];
					string foo_ = "";
					if (channelPositions_ != "Dummy")
					{
						foo_ = String.Format("[{0}]", channelPositions_);
					}
				
					substitutionBlock.Replace(ResourceStrings.ReadString(1425), foo_);

					// The replacement count of 1 makes each channel fill exactly one tag match.
					thisBlockString = regexPattern.Replace(thisBlockString, substitutionBlock.ToString(), 1);//1 == count of replacements
					n++;
					currentBlocksInProcess++;
				} while (regexPattern.IsMatch(thisBlockString) && n < this.myChannelData.Count);

				//Strip out any braces here
				thisBlockString = regexPattern.Replace(thisBlockString, "");

				returnValue.Append(thisBlockString);
				
				// The count is checked only after a whole repeated block. A block with several
				// slots can pass 8 before the row break is written. With one slot per block and 10
				// channels, the break comes after the 8th channel.
				if (currentBlocksInProcess >= MaxNeighboursPerChannel)
				{
					returnValue.Append("</tr>\n<tr>");
					currentBlocksInProcess = 0;
				}
			}
			
			return returnValue.ToString();
		}
		
		/// <summary>
		/// Opens up and fetches a file whose name is given by the function parameter.
		/// Returns a string containing the text from that file, or an empty string if
		/// the file cannot be read.
		/// </summary>
		private string FetchBaseFile(string baseFileToFetch)
		{
			try
			{
				// The directory and file name are joined with a backslash, so a directory given
				// with a trailing backslash yields a doubled separator.
				System.IO.StreamReader sr = new System.IO.StreamReader(this.myBaseFileNames + @"\" + baseFileToFetch);
				string y = sr.ReadToEnd();
				sr.Close();
				return y;
			}
			catch (System.Exception )
			{
				// Any failure, including an unset directory, gives an empty text. Callers then see
				// no tags at all.
				return "";
			}
		}
		
		/// <summary>
		/// Provided with a speaker location key, returns its display text; any other
		/// value is returned unchanged.
		/// </summary>
		private string GetLocationName(string location)
		{
			// Matching ignores case and surrounding spaces. An unmatched value is returned as
			// given, untrimmed.
			switch (location.ToUpper().Trim())
			{
				case "SPEAKERLOCATION_FL":
					return "(Front Left)";
				case "SPEAKERLOCATION_FC":
					return "(Front Center)";
				case "SPEAKERLOCATION_FR":
					return "(Front Right)";
				case "SPEAKERLOCATION_SRA":
					return "(Surround Right A)";
				case "SPEAKERLOCATION_SRB":
					return "(Surround Right B)";
				case "SPEAKERLOCATION_SLA":
					return "(Surround Left A)";
				case "SPEAKERLOCATION_SLB":
					return "(Surround Left B)";
				case "SPEAKERLOCATION_SBL":
					return "(Surround Back Left)";
				case "SPEAKERLOCATION_SBR":
					return "(Surround Back Right)";
				case "SPEAKERLOCATION_FHL":
					return "(Front Height L)";
				case "SPEAKERLOCATION_FHR":
					return "(Front Height R)";
				case "SPEAKERLOCATION_FTL":
					return "(Top Front L)";
				case "SPEAKERLOCATION_FTR":
					return "(Top Front R)";
				case "SPEAKERLOCATION_RHL":
					return "(Top Heights L)";
				case "SPEAKERLOCATION_RHR":
					return "(Top Heights R)";
				case "SPEAKERLOCATION_RS":
					return "(Top Surround)";
				case "SPEAKERLOCATION_RC":
					return "(Top Center)";
				case "SPEAKERLOCATION_RTL":
					return "(Top Rear L)";
				case "SPEAKERLOCATION_RTR":
					return "(Top Rear R)";
				case "SPEAKERLOCATION_SWLL":
					return "(Sub Woofer 1)";
			}

			//None of the above, we simply return the value
			return location;
		}
	}

	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
