/*
 * Shows a matrix of check boxes, with long labels on the rows and short labels on the columns, and
 * reports which columns have too few checked rows. The grid is filled in one of two ways. The
 * SetLabels overloads fill it directly, each chaining down to the four-argument one. LoadXml fills
 * it from an XML configuration: entity elements become GridStore columns, position elements become
 * rows with their checked cells, and the grid's columns, rows and cell values are then built from
 * that store. InitializeColumns keeps copies of the labels that GetColumnsBelowMinimum later
 * reads, and MinimumCount sets the threshold both column checks use.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using System.Xml;

namespace App.Ui {
	public class CheckBoxGrid : DataGridView {
		/// <summary>
		/// Number of checked rows each column needs. It stays 0 until MinimumCount is set, and with
		/// 0 every column passes, since a count is never negative.
		/// </summary>
		private int minimumEntitiesPerLabel;
		/// <summary>
		/// Copy of the column labels last given to InitializeColumns. GetColumnsBelowMinimum maps
		/// column positions to names through it, so it must match the current Columns.
		/// </summary>
		private string[] shortLabels;
		private int[] longLabelIndices;

		/// <summary>
		/// Staging store that LoadXml fills from XML before the grid's columns, rows and cells are
		/// built from it.
		/// </summary>
		private GridStore entities = new GridStore();

		/// <summary>
		/// Fixes the layout so users cannot add, delete or reorder rows and columns, which keeps
		/// grid positions aligned with the label arrays and with the arrays returned by
		/// GetCheckStates.
		/// </summary>
		public CheckBoxGrid() {
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToOrderColumns = false;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;

			CurrentCellDirtyStateChanged += new EventHandler( CheckBoxGrid_CurrentCellDirtyStateChanged );
		}

		/// <summary>
		/// Commits a check box edit as soon as the cell becomes dirty, so a click updates the cell
		/// Value at once instead of when focus leaves the cell; GetCheckStates reads Value and
		/// would otherwise miss the last click.
		/// </summary>
		void CheckBoxGrid_CurrentCellDirtyStateChanged( object sender, EventArgs e ) {
			if( IsCurrentCellDirty ) {
				CommitEdit( DataGridViewDataErrorContexts.Commit );
			}
		}

		/// <summary>
		/// Throws on a null document, then resolves the configuration element with the schema
		/// namespace bound to its prefix. The private overload fills the store, and the grid is
		/// rebuilt from it. Columns get indices 0, 1, 2 and so on, so their headers show 1, 2, 3.
		/// </summary>
		public void LoadXml( XmlDocument doc ) {
			if( doc == null ) {
				throw new ArgumentNullException( Resources.NoConfigurationDocumentErrorMessage );
			}

			XmlNamespaceManager nsmgr = new XmlNamespaceManager( doc.NameTable );
			nsmgr.AddNamespace( Resources.ZalbeZaConfigurationSchemaNamespaceID, Resources.ZalbeZaConfigurationSchemaNamespace );

			// The cast yields null when no node matches, which the private overload turns into an
			// ArgumentNullException.
			XmlElement mainNode = (XmlElement)doc.SelectSingleNode( Resources.ConfigurationNodeXPath, nsmgr );

			LoadXml( mainNode, nsmgr );

			// Names from the store are never null or empty, since missing ones are replaced by the
			// default entity format.
			string[] shortLabels = entities.GetColumnNames();
			InitializeColumns( shortLabels );

			string[] longLabels = entities.GetRowNames();
			InitializeRows( longLabels );

			bool[,] checkedValues = entities.GetCells();

			// The loop bounds follow the label arrays, which have the same lengths as the store's
			// cell matrix, so every cell gets a bool.
			for( int r = 0; r < longLabels.Length; ++r ) {
				for( int c = 0; c < shortLabels.Length; ++c ) {
					((DataGridViewCheckBoxCell)Rows[r].Cells[c]).Value = checkedValues[r, c];
				}
			}
		}

		/// <summary>
		/// Uses each column's own position as its index, so column 0 is headed with 1, column 1
		/// with 2, and so on.
		/// </summary>
		public void SetLabels( string[] longLabels, string[] shortLabels ) {
			int[] longLabelIndices = new int[shortLabels.Length];
			for( int i = 0; i < longLabelIndices.Length; ++i ) {
				longLabelIndices[i] = i;
			}

			SetLabels( longLabels, shortLabels, longLabelIndices );
		}

		/// <summary>
		/// Starts every cell checked. Throws before building anything when the index array length
		/// differs from the short label count.
		/// </summary>
		public void SetLabels( string[] longLabels, string[] shortLabels, int[] longLabelIndices ) {
			if( shortLabels.Length != longLabelIndices.Length ) {
				throw new ArgumentException( Resources.LongLabelIndicesArrayLengthMismatchErrorMessage );
			}

			bool[,] checkedValues = new bool[longLabels.Length, shortLabels.Length];
			for( int i = 0; i < longLabels.Length; ++i )
				for( int j = 0; j < shortLabels.Length; ++j )
					checkedValues[i, j] = true;

			SetLabels( longLabels, shortLabels, longLabelIndices, checkedValues );
		}

		/// <summary>
		/// Validates all sizes before touching the grid, so a mismatch leaves the current columns
		/// and rows as they were. checkedValues must be rows by columns: with 3 long labels and 2
		/// short labels it must be bool[3,2], where GetUpperBound returns 2 and 1, and adding one
		/// gives 3 and 2.
		/// </summary>
		public void SetLabels( string[] longLabels, string[] shortLabels, int[] longLabelIndices, bool[,] checkedValues ) {
			if( shortLabels.Length != longLabelIndices.Length ) {
				throw new ArgumentException( Resources.LongLabelIndicesArrayLengthMismatchErrorMessage );
			}

			if( longLabels.Length != checkedValues.GetUpperBound( 0 ) + 1
				|| shortLabels.Length != checkedValues.GetUpperBound( 1 ) + 1 ) {
				throw new ArgumentException( Resources.CheckArrayBoundMismatchErrorMessage );
			}

			// Columns must exist before rows are added, because each new row takes its cells from
			// the current columns. That is why InitializeRows follows InitializeColumns here and
			// in LoadXml.
			InitializeColumns( shortLabels, longLabelIndices );

			InitializeRows( longLabels );
			for( int r = 0; r < longLabels.Length; ++r ) {
				for( int c = 0; c < shortLabels.Length; ++c ) {
					((DataGridViewCheckBoxCell)Rows[r].Cells[c]).Value = checkedValues[r, c];
				}
			}
		}

		/// <summary>
		/// Reads the grid into a rows-by-columns array. Each cell Value must hold a bool, as both
		/// loading paths ensure, since a null Value would fail the unboxing cast.
		/// </summary>
		public bool[,] GetCheckStates() {
			bool[,] checkedValues = new bool[Rows.Count, Columns.Count];

			for( int r = 0; r < Rows.Count; ++r ) {
				for( int c = 0; c < Columns.Count; ++c ) {
					checkedValues[r, c] = (bool)Rows[r].Cells[c].Value;
				}
			}

			return checkedValues;
		}

		/// <summary>
		/// Counts checked rows per column and returns, in column order, the short label of each
		/// column whose count is under the minimum. With a minimum of 2 and three rows, a column
		/// checked in rows 0 and 2 is left out, while one checked only in row 1 is returned.
		/// </summary>
		public string[] GetColumnsBelowMinimum() {
			List<string> uncheckedEntities = new List<string>();

			bool[,] checkedValues = GetCheckStates();

			for( int c = 0; c <= checkedValues.GetUpperBound( 1 ); ++c ) {
				int numChecked = 0;

				for( int r = 0; r <= checkedValues.GetUpperBound( 0 ); ++r ) {
					if( checkedValues[r, c] ) {
						++numChecked;
					}
				}

				if( numChecked < minimumEntitiesPerLabel ) {
					// shortLabels is the field copy set by InitializeColumns, so its positions
					// match the grid's columns.
					uncheckedEntities.Add( shortLabels[c] );
				}
			}

			return uncheckedEntities.ToArray();
		}

		/// <summary>
		/// Same count as GetColumnsBelowMinimum, but stops at the first column under the minimum.
		/// Returns true for a grid with no columns.
		/// </summary>
		public bool AllColumnsMeetMinimum {
			get {
				bool[,] checkedValues = GetCheckStates();

				for( int c = 0; c <= checkedValues.GetUpperBound( 1 ); ++c ) {
					int numChecked = 0;

					for( int r = 0; r <= checkedValues.GetUpperBound( 0 ); ++r ) {
						if( checkedValues[r, c] ) {
							++numChecked;
						}
					}

					if( numChecked < minimumEntitiesPerLabel ) {
						return false;
					}
				}

				return true;
			}
		}

		public int MinimumCount {
			get {
				return minimumEntitiesPerLabel;
			}

			set {
				// Values below 1 are rejected, so once set the threshold is at least 1 and a
				// column with no checked rows always fails it.
				if( value < 1 ) {
					throw new ArgumentException( Resources.MinimumEntitiesPerLabelErrorMessage );
				}

				minimumEntitiesPerLabel = value;
			}
		}

		private void InitializeColumns( string[] shortLabels ) {
			int[] indices = new int[shortLabels.Length];
			for( int i = 0; i < indices.Length; ++i ) {
				indices[i] = i;
			}

			InitializeColumns( shortLabels, indices );
		}

		/// <summary>
		/// Builds one check box column per short label. The header joins two format strings with a
		/// line break: first the label, then the one-based index, so index 4 shows as 5. Clearing
		/// before AddRange replaces any earlier columns.
		/// </summary>
		private void InitializeColumns( string[] shortLabels, int[] longLabelIndices ) {
			DataGridViewCheckBoxColumn[] checkColumns = new DataGridViewCheckBoxColumn[shortLabels.Length];
			for( int j = 0; j < checkColumns.Length; ++j ) {
				checkColumns[j] = new DataGridViewCheckBoxColumn();
				checkColumns[j].HeaderText = string.Format( Resources.ChannelHeaderFormatString + Environment.NewLine + Resources.ChannelIndexHeaderFormatString,
						shortLabels[j],
						longLabelIndices[j] + 1 );
			}

			Columns.Clear();
			Columns.AddRange( (DataGridViewColumn[])checkColumns );

			// Clones so later changes to the caller's arrays do not alter the labels used by
			// GetColumnsBelowMinimum.
			this.shortLabels = (string[])shortLabels.Clone();
			this.longLabelIndices = (int[])longLabelIndices.Clone();
		}

		/// <summary>
		/// Replaces all rows, giving each a header from its long label. When that label is null or
		/// empty, the header uses the default entity format with the row's one-based position, so
		/// the third row gets 3.
		/// </summary>
		private void InitializeRows( string[] longLabels ) {
			DataGridViewRow[] rows = new DataGridViewRow[longLabels.Length];

			for( int r = 0; r < rows.Length; ++r ) {
				rows[r] = new DataGridViewRow();
				if( longLabels[r] == null || longLabels[r].Equals( string.Empty ) ) {
					rows[r].HeaderCell.Value = string.Format( Resources.DefaultEntityFormatString, ( r + 1 ) );
				} else {
					rows[r].HeaderCell.Value = longLabels[r];
				}
			}

			Rows.Clear();
			Rows.AddRange( rows );
		}

		private void AddRow( string text, bool[] values ) {
			DataGridViewRow row = new DataGridViewRow();
			row.HeaderCell.Value = text;

			int index = Rows.Add( row );

			for( int i = 0; i < values.Length; ++i ) {
				if( values[i] ) {
					DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)row.Cells[i];
					cell.Value = true;
				}
			}
		}

		/// <summary>
		/// Fills the store in two passes. Entity elements become columns with an optional
		/// measurement. Position elements then become rows, and the entities each one contains are
		/// marked as checked cells. Any unparsable or missing attribute surfaces as
		/// ConfigurationErrorsException.
		/// </summary>
		private void LoadXml( XmlElement mainNode, XmlNamespaceManager nsmgr ) {
			if( mainNode == null ) {
				throw new ArgumentNullException( Resources.NoInputNodeErrorMessage );
			}

			nsmgr.AddNamespace( Resources.ZalbeZaConfigurationSchemaNamespaceID, Resources.ZalbeZaConfigurationSchemaNamespace );

			//Read the entities node
			XmlNodeList entitiesNodeList = mainNode.SelectNodes( Resources.EntityNodeXPath, nsmgr );
			// Rows are emptied first because ResizeColumns throws if an existing row has more
			// cells than the new column count; with no rows that check always passes.
			// ResizeRows(0) never reads the columns, so this order also works on the first load,
			// when columns is still null.
			entities.ResizeRows( 0 );
			entities.ResizeColumns( entitiesNodeList.Count );
			foreach( XmlNode entityNode in entitiesNodeList ) {
				if( entityNode is XmlElement ) {
					XmlElement element = (XmlElement)entityNode;

					int index = 0;
					string shortLabel = null;
					try {
						// Index attributes are one-based, so 1 addresses column 0. A missing
						// attribute makes the indexer return null, and the resulting null
						// dereference or parse failure is rewrapped as a configuration error.
						index = int.Parse( element.Attributes[Resources.IndexAttributeName].Value ) - 1;
						shortLabel = element.Attributes[Resources.ShortLabelAttributeName].Value;
					} catch {
						throw new System.Configuration.ConfigurationErrorsException( Resources.InvalidEntityDefinitionErrorMessage );
					}

					entities.SetColumnName( index, shortLabel );

					XmlNode node = element.SelectSingleNode( Resources.PositionNodeXPath, nsmgr );
					if( node != null ) {
						XmlElement positionNode = (XmlElement)node;

						try {
							// GetAttribute returns an empty string for a missing attribute, which
							// int.Parse rejects, so all three numbers must be present whenever the
							// position child exists. The parsed ints widen to float.
							entities.SetColumnMeasure( index,
									positionNode.GetAttribute( Resources.PositionTypeAttributeName ),
									int.Parse( positionNode.GetAttribute( Resources.PositionIndexAttributeName ) ),
									int.Parse( positionNode.GetAttribute( Resources.PositionRowSpanAttributeName ) ),
									int.Parse( positionNode.GetAttribute( Resources.PositionColumnSpanAttributeName ) ) );
						} catch {
							throw new System.Configuration.ConfigurationErrorsException( Resources.InvalidEntityPositionErrorMessage );
						}
					}
				}
			}

			//Read the positions node
			XmlNodeList positionsNodeList = mainNode.SelectNodes( Resources.PositionsNodeXPath, nsmgr );
			// Sized after the columns, because each new row gets a cell array as long as the
			// current column count.
			entities.ResizeRows( positionsNodeList.Count );
			foreach( XmlNode node in positionsNodeList ) {
				XmlElement element = (XmlElement)node;

				int index = 0;
				string type = null;
				try {
					// The row index is one-based like the entity index, so a position with index 2
					// fills row 1.
					index = int.Parse( element.GetAttribute( Resources.IndexAttributeName ) ) - 1;
					type = element.GetAttribute( Resources.ShortLabelAttributeName );
				} catch {
					throw new System.Configuration.ConfigurationErrorsException( Resources.InvalidPositionDefinitionErrorMessage );
				}

				entities.SetRowName( index, type );

				XmlNode selectedNode = element.SelectSingleNode( Resources.PositionNodeXPath, nsmgr );
				if( selectedNode != null ) {
					XmlElement selectElement = (XmlElement)selectedNode;

					try {
						entities.SetRowMeasure( index,
								selectElement.GetAttribute( Resources.PositionTypeAttributeName ),
								int.Parse( selectElement.GetAttribute( Resources.PositionIndexAttributeName ) ),
								int.Parse( selectElement.GetAttribute( Resources.PositionRowSpanAttributeName ) ),
								int.Parse( selectElement.GetAttribute( Resources.PositionColumnSpanAttributeName ) ) );
					} catch {
						throw new System.Configuration.ConfigurationErrorsException( Resources.InvalidPositionSelectedErrorMessage );
					}
				}
				// Each contained entity element holds a one-based column number as its text: for
				// row 0 with text 3, the cell at row 0, column 2 is checked. Cells not named stay
				// false.
				XmlNodeList containedEntityNodes = element.SelectNodes( Resources.EntityNodeXPath, nsmgr );
				foreach( XmlNode containedEntityNode in containedEntityNodes ) {
					XmlElement containedEntityElement = (XmlElement)containedEntityNode;

					int entityIndex = 0;
					try {
						entityIndex = int.Parse( containedEntityElement.InnerText ) - 1;
					} catch {
						throw new System.Configuration.ConfigurationErrorsException( Resources.InvalidContainedEntityDefinitionErrorMessage );
					}

					entities.SetCell( index, entityIndex, true );
				}
			}
		}

		/// <summary>
		/// Holds the parsed configuration as a column array and a row array. Each entry carries a
		/// name and an optional measurement, and each row also carries one flag per column.
		/// </summary>
		private class GridStore {
			/// <summary>
			/// Represents a column information.
			/// </summary>
			private struct ColumnInfo {
				public string Name;
				public Measurement Measure;
			}

			/// <summary>
			/// Represents a row information.
			/// </summary>
			private struct RowInfo {
				public string Name;
				public Measurement Measure;
				public bool[] Cells;
			}

			/// <summary>
			/// Represents the measurement attributes read for a column or a row.
			/// </summary>
			private class Measurement {
				private string positionType;
				private float columnIndex;
				private float rowIndex;
				private float rowSpan;

				public Measurement( string positionType, float columnIndex, float rowIndex, float rowSpan ) {
					this.positionType = positionType;
					this.columnIndex = columnIndex;
					this.rowIndex = rowIndex;
					this.rowSpan = rowSpan;
				}
			}

			/// <summary>
			/// columns is null until ResizeColumns runs. SetColumnName, SetColumnMeasure, SetCell,
			/// GetColumnNames and ResizeRows with a nonzero count all need it.
			/// </summary>
			private ColumnInfo[] columns;
			private RowInfo[] rows;

			public GridStore() {
			}

			/// <summary>
			/// Initialize the columns to new data.
			/// </summary>
			/// <param name="count">How many columns there are.</param>
			public void ResizeColumns( int count ) {
				if( this.rows != null ) {
					//Throw an exception if a row holds more cells than the new number of columns
					foreach( RowInfo row in this.rows ) {
						if( row.Cells.Length > count ) {
							throw new ConfigurationErrorsException();
						}
					}
				}

				this.columns = new ColumnInfo[count];
			}

			/// <summary>
			/// Set a name for a column.
			/// </summary>
			/// <param name="index">index of the column</param>
			/// <param name="name">short word used to identify the column</param>
			public void SetColumnName( int index, string name ) {
				if( index >= this.columns.Length ) {
					throw new ConfigurationErrorsException( Resources.EntityIndexErrorMessage );
				}
				if( name != null ) {
					// ColumnInfo is a struct, so the array element is written in place through the
					// indexer. Names are trimmed, so a name made only of spaces becomes empty and
					// later gets the default.
					this.columns[index].Name = name.Trim();
				}
			}

			/// <summary>
			/// Set the measurement of a column.
			/// </summary>
			public void SetColumnMeasure( int index, string type, float columnIndex, float rowIndex, float rowSpan ) {
				if( index >= this.columns.Length ) {
					throw new ConfigurationErrorsException( Resources.EntityIndexErrorMessage );
				}

				Measurement position = new Measurement( type, columnIndex, rowIndex, rowSpan );
				this.columns[index].Measure = position;
			}

			/// <summary>
			/// Initialize data for rows.
			/// </summary>
			/// <param name="count">How many rows there are.</param>
			public void ResizeRows( int count ) {
				this.rows = new RowInfo[count];
				for( int i = 0; i < this.rows.Length; ++i ) {
					// Every row gets a fresh all-false flag array as long as the current columns,
					// so any earlier cells are discarded.
					this.rows[i].Cells = new bool[this.columns.Length];
				}
			}

			/// <summary>
			/// Set a name for a row.
			/// </summary>
			/// <param name="index">index of the row</param>
			/// <param name="name">short word used to identify the row</param>
			public void SetRowName( int index, string name ) {
				if( index >= this.rows.Length ) {
					throw new ConfigurationErrorsException( Resources.PositionIndexErrorMessage );
				}

				if( name != null ) {
					this.rows[index].Name = name.Trim();
				}
			}

			/// <summary>
			/// Set the measurement of a row.
			/// </summary>
			public void SetRowMeasure( int index, string type, float columnIndex, float rowIndex, float rowSpan ) {
				if( index >= this.rows.Length ) {
					throw new ConfigurationErrorsException( Resources.PositionIndexErrorMessage );
				}

				this.rows[index].Measure = new Measurement( type, columnIndex, rowIndex, rowSpan );
			}

			/// <summary>
			/// Specify whether or not a row contains a column.
			/// </summary>
			/// <param name="rowIndex">Index of the row.</param>
			/// <param name="columnIndex">Index of the column.</param>
			/// <param name="value">Indicates if this row contains the column.</param>
			public void SetCell( int rowIndex, int columnIndex, bool value ) {
				if( rowIndex >= this.rows.Length || columnIndex >= this.columns.Length ) {
					throw new ConfigurationErrorsException( Resources.PositionIndexErrorMessage );
				}

				// Writes into the row's own flag array, which GetCells later copies.
				this.rows[rowIndex].Cells[columnIndex] = value;
			}

			/// <summary>
			/// Builds column name array.
			/// </summary>
			/// <returns>Column name array.</returns>
			public string[] GetColumnNames() {
				// Replaces null or empty names with the default entity format and the one-based
				// position, so an unnamed first column is formatted with 1.
				string[] names = new string[this.columns.Length];
				for( int i = 0; i < names.Length; ++i ) {
					if( this.columns[i].Name != null ) {
						if( !this.columns[i].Name.Equals( string.Empty ) ) {
							names[i] = this.columns[i].Name;
							continue;
						}
					}
					names[i] = string.Format( Resources.DefaultEntityFormatString,
						( i + 1 ) );
				}
				return names;
			}

			/// <summary>
			/// Builds row name array.
			/// </summary>
			/// <returns>Row name array.</returns>
			public string[] GetRowNames() {
				string[] names = new string[this.rows.Length];
				for( int i = 0; i < names.Length; ++i ) {
					if( this.rows[i].Name != null ) {
						if( !this.rows[i].Name.Equals( string.Empty ) ) {
							names[i] = this.rows[i].Name;
							continue;
						}
					}
					names[i] = string.Format( Resources.DefaultEntityFormatString,
						( i + 1 ) );
				}
				return names;
			}

			/// <summary>
			/// Builds 2D array for the configuration matrix
			/// </summary>
			/// <returns>Equivalent to the XML matrix boolean array.</returns>
			public bool[,] GetCells() {
				// Copies the flags into a new rows-by-columns array, so callers cannot change the
				// store through the result.
				bool[,] checkedValues = new bool[this.rows.Length, this.columns.Length];
				for( int i = 0; i < this.rows.Length; ++i ) {
					for( int j = 0; j < this.columns.Length; ++j ) {
						checkedValues[i, j] = this.rows[i].Cells[j];
					}
				}
				return checkedValues;
			}

			/// <summary>
			/// Represents the name of a row.
			/// </summary>
			/// <param name="index">index of the row</param>
			/// <returns>Name of the row.</returns>
			public string GetRowName( int index ) {
				return this.rows[index].Name;
			}

			/// <summary>
			/// Represents the relationship between a row and the columns.
			/// </summary>
			/// <param name="index">index of the row</param>
			/// <returns>boolean array of each column</returns>
			public bool[] GetRowCells( int index ) {
				// Returns the row's own array, so writes by the caller change the store.
				return this.rows[index].Cells;
			}

			/// <summary>
			/// Represents the number of rows in this collection
			/// </summary>
			/// <returns>number of rows in this collection</returns>
			public int RowCount {
				get {
					return this.rows.Length;
				}
			}
		}
	}
}
