/*
 * Writes an in-memory sectioned document to a text writer or file and fills that document from a
 * configured reader. Output puts the document-level comments first, then each section header with
 * its description, followed by that section's key and comment entries in stored order. On input,
 * ParseLine builds a ConfigSource for the chosen option and ProcessToken walks its fields into
 * sections, keys and comments. The exception class reports the attached reader's line and field
 * position in its message and its serialized data.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Globalization;

namespace Licensing
{
	internal sealed partial class CollectionTypes
	{
		internal sealed partial class ReportDocument
		{
			/// <summary>
			/// Fields whose kind is neither Key nor Comment fall through the switch and are not
			/// written.
			/// </summary>
			public void WriteDocument(TextWriter e)
			{
				IniWriter writer = new IniWriter(e);
				CsvColumn column = null;
				ConfigSection section = null;

				foreach (string text in this.comments)
				{
					writer.WriteValue(text);
				}

				for (int i = 0; i < this.document.Count; i++)
				{
					section = (ConfigSection)this.document.GetSectionAt(i);
					writer.WriteAssignment(section.Name, section.GetDescription());
					for (int j = 0; j < section.GetFieldCount(); j++)
					{
						column = (CsvColumn)section.GetField(j);
						switch (column.GetKind())
						{
							case EntryKind.Key:
								writer.WriteTypedAttribute(column.Name, column.GetValue(), column.GetLabel());
								break;
							case EntryKind.Comment:
								writer.WriteValue(column.GetLabel());
								break;
						}
					}
				}
				writer.Dispose2();
			}
			public void SaveToFile(string e)
			{
				StreamWriter streamWriter = null;
				// The using block disposes the stream writer when WriteDocument returns or throws,
				// which closes the file.
				using (streamWriter = new StreamWriter(e))
				{
					this.WriteDocument(streamWriter);
				}
			}
			private void ProcessToken(ConfigSource e)
			{
				// The flag turns true at the first section header, so comments read before any
				// header go to the document-level list and later ones attach to the current
				// section.
				bool flag = false;
				ConfigSection section = null;
				e.SetInQuotes(false);
				while (e.ReadField())
				{
					switch (e.GetState())
					{
						case EntryKind.Section:
							flag = true;
							// A repeated section name removes the earlier section and its entries,
							// so the later section replaces it rather than merging with it.
							if (this.document.GetSectionByName(e.Name) != null)
							{
								this.document.RemoveSection(e.Name);
							}
							section = new ConfigSection(e.Name, e.GetLookahead());
							this.document.AddSection(section);
							break;
						case EntryKind.Key:
							section.SetEntry(e.Name, e.GetRecord(), e.GetLookahead());
							break;
						case EntryKind.Comment:
							if (flag)
							{
								section.AddNumberedEntry(e.GetLookahead());
							}
							else
							{
								this.comments.Add(e.GetLookahead());
							}
							break;
					}
				}
				// This is reached once ReadField returns false, after every field has been
				// consumed.
				e.ResetReader();
			}
			private ConfigSource ParseLine(TextReader e, ConfigOptions o)
			{
				ConfigSource reader = new ConfigSource(e);
				// Any other option leaves the reader's defaults in place, and both listed modes
				// turn off value trimming.
				switch (o)
				{
					case ConfigOptions.ColonSeparated:
						reader.SetTrimValues(false);
						reader.SetPairSeparators(new char[] { ':' });
						break;
					case ConfigOptions.RowTerminated:
						reader.SetTrimValues(false);
						reader.SetEndOfRow(true);
						break;
				}
				return reader;
			}
		}
		[Serializable]
		internal sealed partial class IniParseException : SystemException
		{
			public int LineNumber()
			{
				// With no reader attached, the line and column both default to 0.
				if (this.reader != null)
				{
					return this.reader.GetLineNumber();
				}
				return 0;
			}
			public int ColumnNumber()
			{
				if (this.reader != null)
				{
					return this.reader.GetFieldIndex();
				}
				return 0;
			}
			public override string Message
			{
				get
				{
					if (this.reader == null)
					{
						return base.Message;
					}
					// The base message is only extended with the line and column when a reader is
					// attached.
					return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResourceLookup.fAX2xRlfe(2736), new object[]
					{
						base.Message,
						this.LineNumber(),
						this.ColumnNumber()
					});
				}
			}
			public IniParseException(string e, Exception o) : base(e, o)
			{
				// This constructor stores an empty detail string, while the message-only
				// constructor keeps the message as its details.
				this.details = "";
			}
			public IniParseException(string e) : base(e)
			{
				this.details = e;
			}
			public override void GetObjectData(SerializationInfo e, StreamingContext o)
			{
				base.GetObjectData(e, o);
				// Line and field position are added to the serialized data only when a reader
				// exists.
				if (this.reader != null)
				{
					e.AddValue(ResourceStrings.ResourceLookup.fAX2xRlfe(2848), this.reader.GetLineNumber());
					e.AddValue(ResourceStrings.ResourceLookup.fAX2xRlfe(2872), this.reader.GetFieldIndex());
				}
			}
			private ConfigSource reader;
			private string details;
		}
	}
}
