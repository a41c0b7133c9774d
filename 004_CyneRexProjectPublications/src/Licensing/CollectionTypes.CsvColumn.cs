/*
 * A CsvColumn holds one entry's name, value, kind and label. ConfigSource reads entries from a
 * TextReader one character at a time. ReadField marks the parser as Reading and calls ParseRecord,
 * which looks at the next character to choose a path. A delimiter (';' by default) captures the
 * rest of the line as lookahead text. End of stream sets EndOfFile. Whitespace is skipped, a
 * newline is consumed, '[' starts a bracketed field, and anything else goes to ParseFields. Each
 * read clears the shared buffers first, so Name, GetRecord and GetLookahead reflect only the
 * latest read.
 */
using System;
using System.IO;
using System.Text;

namespace Licensing
{
	internal sealed partial class CollectionTypes
	{
		/// <summary>
		/// Name has no setter, so a column's name is fixed by the constructor while its value, kind
		/// and label can change.
		/// </summary>
		internal class CsvColumn
		{
			public EntryKind GetKind()
			{
				return this.kind;
			}

			public void SetKind(EntryKind e)
			{
				this.kind = e;
			}

			public string GetValue()
			{
				return this.value;
			}

			public void SetValue(string e)
			{
				this.value = e;
			}

			public string Name
			{
				get
				{
					return this.name;
				}
			}

			public string GetLabel()
			{
				return this.label;
			}

			public void SetLabel(string e)
			{
				this.label = e;
			}

			protected internal CsvColumn(string name, string value, EntryKind kind, string label)
			{
				this.name = name;
				this.value = value;
				this.kind = kind;
				this.label = label;
			}

			private EntryKind kind;

			private string name;

			private string value;

			private string label;
		}

		internal partial class ConfigSource : IDisposable
		{
			public string Name
			{
				get
				{
					return this.currentField.ToString();
				}
			}

			public string GetRecord()
			{
				return this.lineBuffer.ToString();
			}

			public EntryKind GetState()
			{
				return this.state;
			}

			/// <summary>
			/// Returns null rather than an empty string when the latest read captured no lookahead
			/// text; only ReadQuotedField sets the flag and FlushField clears it.
			/// </summary>
			public string GetLookahead()
			{
				if (!this.hasLookahead)
				{
					return null;
				}
				return this.lookaheadBuffer.ToString();
			}

			public int GetLineNumber()
			{
				return this.currentLine;
			}

			public int GetFieldIndex()
			{
				return this.currentColumn;
			}

			public bool GetInQuotes()
			{
				return this.inQuotes;
			}

			public void SetInQuotes(bool e)
			{
				this.inQuotes = e;
			}

			public ParseState GetParseState()
			{
				return this.parseState;
			}

			public bool GetEndOfRow()
			{
				return this.endOfRow;
			}

			public void SetEndOfRow(bool e)
			{
				this.endOfRow = e;
			}

			/// <summary>
			/// These accessors read and write allowQuotes, which the constructor sets to true.
			/// </summary>
			public bool GetTrimValues()
			{
				return this.allowQuotes;
			}

			public void SetTrimValues(bool e)
			{
				this.allowQuotes = e;
			}

			/// <summary>
			/// Line and column counting start at 1, and the buffers start empty; Dispose closes the
			/// given reader.
			/// </summary>
			public ConfigSource(TextReader e)
			{
				this.currentLine = 1;
				this.currentColumn = 1;
				this.state = EntryKind.Empty;
				this.currentField = new StringBuilder();
				this.lineBuffer = new StringBuilder();
				this.lookaheadBuffer = new StringBuilder();
				this.parseState = ParseState.Initial;
				this.allowQuotes = true;
				this.delimiters = new char[] { ';' };
				this.pairSeparators = new char[] { '=' };
				this.reader = e;
			}

			public bool ReadField()
			{
				this.parseState = ParseState.Reading;
				return this.ParseRecord();
			}

			/// <summary>
			/// Repeats ReadField while the state is nonzero and the read succeeded, and returns the
			/// last read's result, which becomes false at end of stream.
			/// </summary>
			public bool TryReadField()
			{
				bool e;
				do
				{
					e = this.ReadField();
				}
				while ((int)this.state != 0 && e);
				return e;
			}

			/// <summary>
			/// Returns false as soon as a read leaves the state at zero; otherwise it keeps reading
			/// until an entry of kind Key is produced or a read fails.
			/// </summary>
			public bool TryReadRecord()
			{
				bool e;
				do
				{
					e = this.ReadField();
					if ((int)this.state == 0)
					{
						return false;
					}
				}
				while (this.state != EntryKind.Key && e);
				return e;
			}

			/// <summary>
			/// Buffers are cleared and the parser marked Closed before the reader is closed.
			/// </summary>
			public void ResetReader()
			{
				this.FlushField();
				this.parseState = ParseState.Closed;
				if (this.reader != null)
				{
					CloseReader(this.reader);
				}
			}

			public void Dispose()
			{
				DisposeInstance(this, true);
			}

			public char[] GetNoSeparators()
			{
				return new char[0];
			}

			public void ClearSeparators(char[] e)
			{
			}

			/// <summary>
			/// The result is a newly allocated array, so changing it leaves pairSeparators
			/// untouched.
			/// </summary>
			public char[] GetPairSeparators()
			{
				char[] e = new char[this.pairSeparators.Length];
				CopyArray(this.pairSeparators, 0, e, 0, this.pairSeparators.Length);
				return e;
			}

			/// <summary>
			/// An empty array is rejected; a non-empty one is stored by reference, so later changes
			/// to it by the caller affect this instance.
			/// </summary>
			public void SetPairSeparators(char[] e)
			{
				if (e.Length < 1)
				{
					throw new ArgumentException((string)GetMessage(2900));
				}
				this.pairSeparators = e;
			}

			protected virtual void Dispose(bool e)
			{
				// The disposed flag makes repeated calls do nothing.
				if (!this.disposed)
				{
					this.reader.Close();
					this.disposed = true;
					if (e)
					{
						SuppressFinalizer(this);
					}
				}
			}

			/// <summary>
			/// Empties all three builders and resets state and lookahead, so each parse starts from
			/// nothing.
			/// </summary>
			private void FlushField()
			{
				RemoveFromBuilder(this.currentField, 0, GetBuilderLength(this.currentField));
				RemoveFromBuilder(this.lineBuffer, 0, GetBuilderLength(this.lineBuffer));
				this.lookaheadBuffer.Remove(0, GetBuilderLength(this.lookaheadBuffer));
				this.state = EntryKind.Empty;
				this.hasLookahead = false;
			}

			private bool ParseRecord()
			{
				bool e = true;
				// Peeks before flushing so the character stays in the stream for the chosen
				// sub-parser. For example, with input "; note" the ';' is consumed, the state
				// stays Empty, and " note" is captured as lookahead text.
				int o = this.PeekChar();
				this.FlushField();
				if (this.IsDelimiter(o))
				{
					this.state = EntryKind.Empty;
					this.ReadChar();
					this.ReadQuotedField();
					return e;
				}
				switch (o)
				{
				case -1:
					this.parseState = ParseState.EndOfFile;
					e = false;
					break;
				case ' ':
				case '\t':
				case '\r':
					this.SkipLeadingSpaces();
					this.ParseRecord();
					break;
				// A bare newline is consumed with the state left Empty from the flush.
				case '\n':
					this.ReadChar();
					break;
				case '[':
					this.ParseBracketedField();
					break;
				default:
					this.ParseFields();
					break;
				}
				return e;
			}

			/// <summary>
			/// Characters are appended up to and including the line-end character, then AppendRaw
			/// replaces the buffer with the end-trimmed text.
			/// </summary>
			private void ReadQuotedField()
			{
				int e;
				this.SkipLeadingSpaces();
				this.hasLookahead = true;
				do
				{
					e = this.ReadChar();
					AppendChar(this.lookaheadBuffer, (char)e);
				}
				while (!this.IsLineEnd(e));
				this.AppendRaw(this.lookaheadBuffer);
			}

			private void AppendRaw(StringBuilder e)
			{
				string o = e.ToString();
				e.Remove(0, GetBuilderLength(e));
				e.Append(TrimEndChars(o, null));
			}

			private int currentLine;

			private int currentColumn;

			private EntryKind state;

			private TextReader reader;

			private bool inQuotes;

			private StringBuilder currentField;

			private StringBuilder lineBuffer;

			private StringBuilder lookaheadBuffer;

			private ParseState parseState;

			private bool hasLookahead;

			private bool disposed;

			private bool endOfRow;

			private bool allowQuotes;

			private char[] delimiters;

			private char[] pairSeparators;
		}
	}
}
