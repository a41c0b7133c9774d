/*
 * Holds the entries of one configuration section, a collection of sections, and the start of a
 * text writer for INI-style output. ConfigSection keeps CsvColumn entries in its ordered `entries`
 * table keyed by name: it updates an existing entry in place or inserts a new one, and numbered
 * entries get a key built from resource text plus a running counter. ConfigSection2 wraps its own
 * OrderedDictionary of sections, which can be reached by position or by name, and it forwards the
 * ICollection members to that table. IniWriter wraps a TextWriter and keeps formatting settings
 * plus a state that becomes Section on WriteSection and Closed on Dispose2. Most public members go
 * through small static helpers that take `object` and cast to the concrete type.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Licensing
{
  internal sealed partial class CollectionTypes
  {
    internal sealed partial class ConfigSection
    {
      /// <summary>
      /// Adds or updates an entry. A missing key gets a new CsvColumn of kind Key carrying the
      /// value and comment, added through AddToTable. An existing entry has its value and comment
      /// replaced in place and is not re-inserted, so it keeps its slot in the ordered table.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetEntry(string key, string value, string comment)
      {
        CollectionTypes.CsvColumn entry;
        // The result of Contains2 for the key chooses between creating a new entry and changing
        // the stored one.
        if (!this.Contains2(key))
        {
          entry = new CollectionTypes.CsvColumn(key, value, CollectionTypes.EntryKind.Key, comment);
          ConfigSection.AddToTable(this.entries, (object) key, (object) entry);
        }
        else
        {
          entry = (CollectionTypes.CsvColumn) this.entries[key];
          entry.SetValue(value);
          ConfigSection.SetSettingComment(entry, comment);
        }
      }

      /// <summary>
      /// Has the same shape as SetEntry but takes no comment. A new entry starts with a null
      /// comment. An existing entry gets the new value and has its comment overwritten with the
      /// `defaultValue` field.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void AddEntry(string key, string value)
      {
        CollectionTypes.CsvColumn entry;
        if (!this.Contains2(key))
        {
          entry = new CollectionTypes.CsvColumn(key, value, CollectionTypes.EntryKind.Key, (string) null);
          this.entries.Add(key, (object) entry);
        }
        else
        {
          entry = (CollectionTypes.CsvColumn) ConfigSection.GetEntry(this.entries, (object) key);
          ConfigSection.SetSettingValue(entry, value);
          ConfigSection.SetSettingComment(entry, this.defaultValue);
        }
      }

      /// <summary>
      /// Adds an entry of kind Empty with a null value, under a generated key. The key is resource
      /// text 3152 followed by the current `fieldIndex`: with `fieldIndex` at 2, the key is that
      /// text with "2" appended, and the counter then moves to 3.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void AddNumberedEntry(string comment)
      {
        string key = (string) ConfigSection.ConcatStrings(ConfigSection.GetText(3152), (object) this.fieldIndex);
        CollectionTypes.CsvColumn entry = new CollectionTypes.CsvColumn(key, (string) null, CollectionTypes.EntryKind.Empty, comment);
        this.entries.Add(key, (object) entry);
        // The counter advances only after Add returns. If Add throws, the same index is used again
        // on the next call.
        this.fieldIndex = this.fieldIndex + 1;
      }

      /// <summary>
      /// Adds a numbered entry with no comment.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void AddUnnamedEntry()
      {
        this.AddNumberedEntry((string) null);
      }

      /// <summary>
      /// Removes the entry only when Contains2 reports the key. A key that is not reported is
      /// ignored and no exception is thrown.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void RemoveEntry(string key)
      {
        if (this.Contains2(key))
          ConfigSection.RemoveFromTable(this.entries, (object) key);
      }

      /// <summary>
      /// These static helpers cast their `object` arguments to the concrete type. An argument of
      /// the wrong type raises InvalidCastException at the cast.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetEntryCount(object dictionary)
      {
        return ((CollectionTypes.OrderedDictionary) dictionary).Count;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetEntry(object dictionary, object key)
      {
        return (object) ((CollectionTypes.OrderedDictionary) dictionary)[key];
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetSettingValue(object entry)
      {
        return (object) ((CollectionTypes.CsvColumn) entry).GetValue();
      }

      /// <summary>
      /// Looks up an entry by position rather than by key, through ValueAt.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetEntryAt(object dictionary, int index)
      {
        return (object) ((CollectionTypes.OrderedDictionary) dictionary).ValueAt(index);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetSettingName(object entry)
      {
        return (object) ((CollectionTypes.CsvColumn) entry).Name;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetListCount(object list)
      {
        return ((ArrayList) list).Count;
      }

      /// <summary>
      /// Forwards to ArrayList.CopyTo, which throws if the target array is too small or the index
      /// is out of range.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CopyListTo(object list, object array, int index)
      {
        ((ArrayList) list).CopyTo((Array) array, index);
      }

      /// <summary>
      /// A setting's comment is stored through the entry's SetLabel.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void SetSettingComment(object entry, object comment)
      {
        ((CollectionTypes.CsvColumn) entry).SetLabel((string) comment);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void AddToTable(object dictionary, object key, object value)
      {
        ((CollectionTypes.OrderedDictionary) dictionary).Add(key, value);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void SetSettingValue(object entry, object value)
      {
        ((CollectionTypes.CsvColumn) entry).SetValue((string) value);
      }

      /// <summary>
      /// Fetches resource text by numeric id. The keys and messages used in this file come from
      /// here.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetText(int id)
      {
        return StringResources.Base64Codec.GetString(id);
      }

      /// <summary>
      /// string.Concat on objects treats a null argument as an empty string, so a null part adds
      /// nothing to the result.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatStrings(object first, object second)
      {
        return string.Concat(first, second);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void RemoveFromTable(object dictionary, object key)
      {
        ((CollectionTypes.OrderedDictionary) dictionary).Remove(key);
      }
    }

    [DefaultMember("Item")]
    internal partial class ConfigSection2 : ICollection, IEnumerable
    {
      /// <summary>
      /// Holds the sections, keyed by section name in the code shown. It is created in the
      /// constructor and never reassigned here.
      /// </summary>
      private CollectionTypes.OrderedDictionary table;

      /// <summary>
      /// Returns the section at a position in the table. Range checking is left to ValueAt.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public CollectionTypes.ConfigSection GetSectionAt(int index)
      {
        return (CollectionTypes.ConfigSection) ConfigSection2.GetItemAt(this.table, index);
      }

      /// <summary>
      /// Returns the section stored under the given name, as the table's indexer returns it.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public CollectionTypes.ConfigSection GetSectionByName(string name)
      {
        return (CollectionTypes.ConfigSection) ConfigSection2.GetItemByKey(this.table, (object) name);
      }

      /// <summary>
      /// Count, SyncRoot and IsSynchronized all forward to the table, so ICollection callers see
      /// the table's own values.
      /// </summary>
      public int Count
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return ConfigSection2.GetCount(this.table);
        }
      }

      public object SyncRoot
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return ConfigSection2.GetSyncRoot(this.table);
        }
      }

      public bool IsSynchronized
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return ConfigSection2.GetIsSynchronized(this.table);
        }
      }

      /// <summary>
      /// Throws ArgumentException with resource text 3172 when ContainsKey on the table is true for
      /// the section object. Otherwise it adds the section under its Name.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void AddSection(CollectionTypes.ConfigSection section)
      {
        if (ConfigSection2.ContainsKey(this.table, (object) section))
          throw new ArgumentException((string) ConfigSection2.GetText(3172));
        ConfigSection2.AddToTable(this.table, ConfigSection2.GetSectionName(section), (object) section);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void RemoveSection(string name)
      {
        // Forwards removal by name straight to the table, with no existence check of its own.
        ConfigSection2.RemoveFromTable(this.table, (object) name);
      }

      /// <summary>
      /// Uses the table's public CopyTo, whereas CopySectionsTo below calls CopyTo through the
      /// ICollection interface.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopyTo(Array array, int index)
      {
        ConfigSection2.CopyToTable(this.table, (object) array, index);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopySectionsTo(CollectionTypes.ConfigSection[] array, int index)
      {
        ConfigSection2.CopyToCollection(this.table, (object) array, index);
      }

      /// <summary>
      /// Enumerates through the table's GetEnumerator2.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public IEnumerator GetEnumerator()
      {
        return this.table.GetEnumerator2();
      }

      /// <summary>
      /// Creates the empty table that every other member reads.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConfigSection2()
      {
        this.table = new CollectionTypes.OrderedDictionary();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetItemAt(object dictionary, int index)
      {
        return (object) ((CollectionTypes.OrderedDictionary) dictionary).ValueAt(index);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetItemByKey(object dictionary, object key)
      {
        return (object) ((CollectionTypes.OrderedDictionary) dictionary)[key];
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetCount(object dictionary)
      {
        return ((CollectionTypes.OrderedDictionary) dictionary).Count;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetSyncRoot(object dictionary)
      {
        return (object) ((CollectionTypes.OrderedDictionary) dictionary).SyncRoot;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool GetIsSynchronized(object dictionary)
      {
        return ((CollectionTypes.OrderedDictionary) dictionary).IsSynchronized;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool ContainsKey(object dictionary, object key)
      {
        return ((CollectionTypes.OrderedDictionary) dictionary).Contains(key);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetText(int id)
      {
        return StringResources.Base64Codec.GetString(id);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetSectionName(object section)
      {
        return (object) ((CollectionTypes.ConfigSection) section).Name;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void AddToTable(object dictionary, object key, object value)
      {
        ((CollectionTypes.OrderedDictionary) dictionary).Add(key, value);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void RemoveFromTable(object dictionary, object key)
      {
        ((CollectionTypes.OrderedDictionary) dictionary).Remove(key);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CopyToTable(object dictionary, object array, int index)
      {
        ((CollectionTypes.OrderedDictionary) dictionary).CopyTo((Array) array, index);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CopyToCollection(object collection, object array, int index)
      {
        ((ICollection) collection).CopyTo((Array) array, index);
      }
    }

    internal partial class IniWriter : IDisposable
    {
      /// <summary>
      /// The indentation width in spaces. SetIndent keeps `buffer` filled with exactly this many
      /// spaces.
      /// </summary>
      private int indentLevel;
      private bool autoFlush;
      /// <summary>
      /// Left at its default value until WriteSection sets Section or Dispose2 sets Closed.
      /// </summary>
      private CollectionTypes.WriterState state;
      private char commentChar;
      private char assignChar;
      private TextWriter output;
      /// <summary>
      /// The line terminator, read from resource 3284 in the constructor.
      /// </summary>
      private string lineBreak;
      private StringBuilder buffer;
      /// <summary>
      /// Set only when the wrapped writer is a StreamWriter, and null otherwise.
      /// </summary>
      private Stream baseStream;
      private bool disposed;

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public int GetIndent()
      {
        return this.indentLevel;
      }

      /// <summary>
      /// Rejects negative widths with ArgumentException. It then stores the level, empties `buffer`
      /// and refills it with one space per level: a value of 4 leaves four spaces, and 0 leaves the
      /// buffer empty.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetIndent(int value)
      {
        if (value < 0)
          throw new ArgumentException(StringResources.Base64Codec.GetString(3226));
        this.indentLevel = value;
        RemoveBufferRange(this.buffer, 0, GetBufferLength(this.buffer));
        for (int index = 0; index < value; ++index)
          AppendBufferChar(this.buffer, ' ');
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public bool GetAutoFlush()
      {
        return this.autoFlush;
      }

      /// <summary>
      /// Only stores the flag. FlushWriter does not read it.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetAutoFlush(bool value)
      {
        this.autoFlush = value;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public CollectionTypes.WriterState GetWriterState()
      {
        return this.state;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public char GetCommentChar()
      {
        return this.commentChar;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetCommentChar(char value)
      {
        this.commentChar = value;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public char GetAssignChar()
      {
        return this.assignChar;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetAssignChar(char value)
      {
        this.assignChar = value;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public Stream GetStream()
      {
        return this.baseStream;
      }

      /// <summary>
      /// The defaults are ';' for comment lines and '=' between key and value. `output` holds the
      /// caller's writer.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public IniWriter(TextWriter writer)
      {
        this.commentChar = ';';
        this.assignChar = '=';
        this.lineBreak = StringResources.Base64Codec.GetString(3284);
        this.buffer = new StringBuilder();
        this.output = writer;
        // The underlying stream is captured only when the writer is a StreamWriter, so GetStream
        // returns null for any other TextWriter.
        StreamWriter streamWriter = writer as StreamWriter;
        if (streamWriter != null)
          this.baseStream = (Stream) GetBaseStream(streamWriter);
      }

      /// <summary>
      /// Closes the wrapped writer and marks the state Closed. WriteSection checks this state
      /// through ThrowIfClosed before it writes anything.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose2()
      {
        CloseWriter(this.output);
        this.state = CollectionTypes.WriterState.Closed;
      }

      /// <summary>
      /// Forwards to the static FlushWriter helper with the wrapped writer.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void FlushWriter()
      {
        FlushWriter((object) this.output);
      }

      /// <summary>
      /// Returns the wrapped writer's ToString. For a StringWriter that is the text written so far.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override string ToString()
      {
        return this.output.ToString();
      }

      /// <summary>
      /// Checks the writer is open, then records the Section state, then writes one line. The line
      /// is LookupString(3292), the section name and resource text 3298 joined in that order. The
      /// state is set before WriteLine runs, so it reads Section even if the write throws.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteSection(string section)
      {
        ThrowIfClosed();
        this.state = CollectionTypes.WriterState.Section;
        WriteLine((string) ConcatThree(LookupString(3292), (object) section, (object) StringResources.Base64Codec.GetString(3298)));
      }
    }
  }
}
