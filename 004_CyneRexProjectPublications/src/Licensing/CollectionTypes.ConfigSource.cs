/*
 * ConfigSource reads a TextReader one character at a time, tracks the current line and column, and
 * splits each line into a name and a value. ParseFields collects the name up to a pair-separator
 * character, then ParseQuotedField reads the value, which may be wrapped in double quotes or
 * continued onto the next line with a backslash. ParseBracketedField reads a name between the
 * opening character and ']'. The text builds up in the shared currentField and lineBuffer builders
 * and is passed to AppendRaw, with state recording which kind of entry was read. ConfigSection
 * stores entries in an OrderedDictionary that can be searched by key or by position.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal sealed partial class CollectionTypes
    {
        internal partial class ConfigSource : IDisposable
        {
            /// <summary>
            /// Reads a name-and-value line. It copies characters into currentField up to the first
            /// pairSeparators character, consumes that separator, and parses the value. It then
            /// discards the rest of the line and passes currentField to AppendRaw. For example, if
            /// '=' is a separator, "key=value" gives "key" in currentField and "value" to
            /// ParseQuotedField.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ParseFields()
            {
                this.state = CollectionTypes.EntryKind.Property;
                int next = this.PeekChar();
                while (!this.IsQuote(next))
                {
                    if (this.IsLineEnd(next))
                        throw new CollectionTypes.IniParseException(this, string.Format(ResourceStrings.ResourceLookup.fAX2xRlfe(2972), (object) this.pairSeparators[0]));
                    ConfigSource.AppendChar(this.currentField, (char) this.ReadChar());
                    next = this.PeekChar();
                }
                // Consumes the separator itself, so value parsing starts just after it.
                this.ReadChar();
                this.ParseQuotedField();
                this.ReadLeadingWhitespace();
                this.AppendRaw(this.currentField);
            }

            /// <summary>
            /// Reads one value into lineBuffer. Only a double quote that is the first visible
            /// character opens a quoted value, and the next quote closes it. A quote that appears
            /// later in an unquoted value is consumed and ends the value. For example, "\"a b\""
            /// gives "a b", while "ab\"cd" gives "ab" and leaves "cd" unread. Only unquoted values
            /// are passed to AppendRaw here.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ParseQuotedField()
            {
                bool quoted = false;
                int visibleCount = 0;
                this.SkipLeadingSpaces();
                while (true)
                {
                    int next = this.PeekChar();
                    // The peeked character is counted before it is handled, so an opening quote
                    // sees visibleCount equal to 1 only when no visible character came before it.
                    if (!this.IsWhitespace(next))
                        visibleCount++;
                    if (next == 34)
                    {
                        this.ReadChar();
                        if (quoted || visibleCount != 1)
                            break;
                        quoted = true;
                        continue;
                    }
                    // A newline or end of stream inside quotes means the closing quote is missing,
                    // so an IniParseException is thrown.
                    if (quoted && this.IsLineEnd(next))
                        throw new CollectionTypes.IniParseException(this, (string) ConfigSource.GetMessage(3044));
                    // When endOfRow is set, a backslash followed only by spaces, tabs or carriage
                    // returns and then '\n' joins the next line to this value, and the backslash
                    // and that whitespace are dropped. If anything else follows, the backslash and
                    // the collected spaces are kept as value text.
                    if (this.endOfRow && next == 92)
                    {
                        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                        stringBuilder.Append((char) this.ReadChar());
                        bool continued = false;
                        while (true)
                        {
                            int following = this.PeekChar();
                            if (following == 10)
                            {
                                this.ReadChar();
                                continued = true;
                                break;
                            }
                            if (!this.IsWhitespace(following))
                                break;
                            // Carriage returns are dropped so that "\\\r\n" continues the line
                            // just as "\\\n" does.
                            if (following == 13)
                                this.ReadChar();
                            else
                                ConfigSource.AppendChar(stringBuilder, (char) this.ReadChar());
                        }
                        if (continued)
                            continue;
                        ConfigSource.AppendString(this.lineBuffer, stringBuilder.ToString());
                    }
                    // Delimiters end the value only when allowQuotes is set. Otherwise they are
                    // kept as ordinary text. The delimiter is only peeked, so
                    // ReadLeadingWhitespace sees it next.
                    if (this.allowQuotes && this.IsDelimiter(next))
                        break;
                    // The newline is peeked but not consumed, so the caller's line reader can
                    // consume it. Trailing spaces in an unquoted value are kept, because
                    // SkipLeadingSpaces only removes leading ones.
                    if (this.IsLineEnd(next))
                        break;
                    ConfigSource.AppendChar(this.lineBuffer, (char) this.ReadChar());
                }
                if (!quoted)
                    this.AppendRaw(this.lineBuffer);
            }

            /// <summary>
            /// Sets state to Array and consumes the first character without checking it. It then
            /// copies everything up to ']' into currentField, discards the rest of the line, and
            /// passes currentField to AppendRaw. For example, "[names]" gives "names".
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ParseBracketedField()
            {
                this.state = CollectionTypes.EntryKind.Array;
                this.ReadChar();
                int next = this.PeekChar();
                while (next != 93)
                {
                    // A line without a closing ']' throws an IniParseException instead of running
                    // into the next line.
                    if (this.IsLineEnd(next))
                        throw new CollectionTypes.IniParseException(this, (string) ConfigSource.GetMessage(3100));
                    ConfigSource.AppendChar(this.currentField, (char) this.ReadChar());
                    next = this.PeekChar();
                }
                this.SkipRestOfLine();
                this.AppendRaw(this.currentField);
            }

            /// <summary>
            /// Reads and discards characters up to the end of the line. At the first delimiter it
            /// either skips the rest of the line (when inQuotes is set) or hands off to
            /// ReadQuotedField, and then returns without reading further.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ReadLeadingWhitespace()
            {
                int num = this.ReadChar();
                while (!this.IsLineEnd(num))
                {
                    if (this.IsDelimiter(num))
                    {
                        if (this.inQuotes)
                            this.SkipRestOfLine();
                        else
                            this.ReadQuotedField();
                        return;
                    }
                    num = this.ReadChar();
                }
            }

            /// <summary>
            /// The do-while always consumes at least one character, including the newline that ends
            /// the line. At end of stream Read returns -1, which also stops the loop.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SkipRestOfLine()
            {
                int num;
                do
                {
                    num = this.ReadChar();
                }
                while (!this.IsLineEnd(num));
            }

            /// <summary>
            /// Every read goes through here so that the position stays correct. '\n' moves to the
            /// next line and sets the column to 1, and any other value, including -1, moves the
            /// column forward. PeekChar does not change the position.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private int ReadChar()
            {
                int num = this.reader.Read();
                if (num == 10)
                {
                    this.currentLine++;
                    this.currentColumn = 1;
                }
                else
                    this.currentColumn++;
                return num;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private int PeekChar()
            {
                return this.reader.Peek();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsDelimiter(int value)
            {
                return this.ContainsChar(this.delimiters, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsQuote(int value)
            {
                return this.ContainsChar(this.pairSeparators, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool ContainsChar(char[] chars, int value)
            {
                for (int index = 0; index < chars.Length; index++)
                {
                    if (value == (int) chars[index])
                        return true;
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsWhitespace(int value)
            {
                // Space, tab, carriage return and line feed. Line feed counts as whitespace here,
                // so callers that must stop at the end of a line also check IsLineEnd.
                return value == 32 || value == 9 || value == 13 || value == 10;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void SkipLeadingSpaces()
            {
                // Stops at a newline, so an empty value does not spill into the next line, and it
                // stops at end of stream because -1 is not whitespace.
                while (this.IsWhitespace(this.PeekChar()) && !this.IsLineEnd(this.PeekChar()))
                    this.ReadChar();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsLineEnd(int e)
            {
                // Only '\n' or end of stream (-1) ends a line. A lone carriage return is not a
                // line end, so inside value text it is kept as an ordinary character.
                if (e != 10)
                    return e == -1;
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static ConfigSource()
            {
                // Runs InitializeResources once, before the type's members are first used.
                ConfigSource.InitializeResources();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsFalse()
            {
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void EnsureInitialized()
            {
                Bootstrap.StartupTrigger.Preload();
            }

            /// <summary>
            /// The static helpers from here on take object arguments and cast them to the framework
            /// type they wrap, so passing the wrong type throws InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseReader(object textReader)
            {
                ((System.IO.TextReader) textReader).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DisposeInstance(object instance, bool disposing)
            {
                ((CollectionTypes.ConfigSource) instance).Dispose(disposing);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyArray(
              object source,
              int sourceIndex,
              object destination,
              int destinationIndex,
              int length)
            {
                Array.Copy((Array) source, sourceIndex, (Array) destination, destinationIndex, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetMessage(int id)
            {
                // Returns the message text for a numeric id from fAX2xRlfe, which the parse errors
                // above use.
                return ResourceStrings.ResourceLookup.fAX2xRlfe(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SuppressFinalizer(object instance)
            {
                GC.SuppressFinalize(instance);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetBuilderLength(object builder)
            {
                return ((System.Text.StringBuilder) builder).Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object RemoveFromBuilder(object builder, int startIndex, int length)
            {
                return ((System.Text.StringBuilder) builder).Remove(startIndex, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object AppendChar(object builder, char value)
            {
                return ((System.Text.StringBuilder) builder).Append(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TrimEndChars(
              object text,
              object trimChars)
            {
                return ((string) text).TrimEnd((char[]) trimChars);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object AppendString(
              object builder,
              object value)
            {
                return ((System.Text.StringBuilder) builder).Append((string) value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeResources()
            {
                AppBootstrap.Bootstrapper.kLjw4iIsCLsZtxc4lksN0j();
            }
        }

        internal sealed partial class ConfigSection
        {
            /// <summary>
            /// Entries are keyed by name and can also be read by position through GetField.
            /// </summary>
            private CollectionTypes.OrderedDictionary entries;
            private string name;
            /// <summary>
            /// Holds the second constructor argument, which GetDescription returns. It is null when
            /// the one-argument constructor is used.
            /// </summary>
            private string defaultValue;
            private int fieldIndex;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigSection(string name, string defaultValue)
            {
                this.EnsureLibraryLoaded();
                this.entries = new CollectionTypes.OrderedDictionary();
                this.name = name;
                this.defaultValue = defaultValue;
            }

            /// <summary>
            /// Chains to the main constructor with a null default and only then calls Preload, so
            /// the dictionary already exists when Preload runs.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigSection(string name)
              : this(name, (string) null)
            {
                Bootstrap.StartupTrigger.Preload();
            }

            public string Name
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return this.name;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public string GetDescription()
            {
                return this.defaultValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [SpecialName]
            public int GetFieldCount()
            {
                return ConfigSection.GetEntryCount(this.entries);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetValue(string key)
            {
                // An absent key returns null. A key whose value is null also returns null, so
                // callers that need to tell these apart should use Contains2.
                if (!this.Contains2(key))
                    return (string) null;
                CollectionTypes.CsvColumn column = (CollectionTypes.CsvColumn) ConfigSection.GetEntry(this.entries, key);
                return (string) ConfigSection.GetSettingValue(column);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CollectionTypes.CsvColumn GetField(int index)
            {
                return (CollectionTypes.CsvColumn) ConfigSection.GetEntryAt(this.entries, index);
            }

            /// <summary>
            /// Collects the names of Property entries in index order and skips Array entries, such
            /// as those read by ParseBracketedField. An empty section gives an empty array, not
            /// null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string[] GetFieldNames()
            {
                ArrayList arrayList = new ArrayList();
                for (int index = 0; index < ConfigSection.GetEntryCount(this.entries); index++)
                {
                    CollectionTypes.CsvColumn column = (CollectionTypes.CsvColumn) this.entries.ValueAt(index);
                    if (column.GetKind() == CollectionTypes.EntryKind.Property)
                        arrayList.Add(ConfigSection.GetSettingName(column));
                }
                string[] strArray = new string[ConfigSection.GetListCount(arrayList)];
                ConfigSection.CopyListTo(arrayList, strArray, 0);
                return strArray;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Contains2(string key)
            {
                // A key counts as present only when the dictionary returns a non-null entry for
                // it.
                return ConfigSection.GetEntry(this.entries, key) != null;
            }
        }
    }
}
