/*
 * Writes INI-style text lines through a text writer, and keeps a dictionary that remembers
 * insertion order. The writer tracks a state that decides which writes are allowed.
 * WriteAssignment moves it to Section. Blank lines and comments move Start to Comment. Key/value
 * writes are refused unless the state is Section. Every line goes through WriteLine, which adds
 * the line break, and then WriteRaw, which puts the buffer contents in front before the output
 * writer gets the text. The dictionary holds each pair twice, once in a Hashtable for key lookup
 * and once in an ArrayList for order, so each change to it must keep both in step.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
namespace Licensing
{
  internal sealed partial class CollectionTypes
  {
    internal partial class IniWriter : IDisposable
    {
      /// <summary>
      /// Writes e between two looked-up strings, then the optional trailing comment from
      /// FormatValue, and sets the state to Section. That state is what later lets WriteAttribute
      /// and WriteTypedAttribute pass EnsureInSection. This method only checks that the writer is
      /// not closed, so it is accepted from any earlier state.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteAssignment(string e, string o)
      {
        ThrowIfClosed();
        state = WriterState.Section;
        WriteLine((string)ConcatFour(ResourceStrings.ResourceLookup.GetString(3292), e, ResourceStrings.ResourceLookup.GetString(3298), FormatValue(o)));
      }
      
      /// <summary>
      /// Writes a key and a value joined by assignChar, with the same looked-up separator on both
      /// sides of it; the value first passes through QuoteIfNeeded. It throws
      /// InvalidOperationException unless WriteAssignment has already set the Section state.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteAttribute(string e, string o)
      {
        EnsureInSection();
        object[] parts = new object[5];
        parts[0] = e;
        parts[1] = LookupString(320);
        parts[2] = assignChar;
        parts[3] = LookupString(320);
        parts[4] = QuoteIfNeeded(o);
        WriteLine(string.Concat(parts));
      }
      
      /// <summary>
      /// Writes the same line as WriteAttribute, then appends FormatValue(comment). A null comment
      /// adds nothing, so the output then matches WriteAttribute.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteTypedAttribute(string e, string o, string comment)
      {
        EnsureInSection();
        object[] parts = new object[6];
        parts[0] = e;
        parts[1] = LookupString(320);
        parts[2] = assignChar;
        parts[3] = LookupString(320);
        parts[4] = QuoteIfNeeded(o);
        parts[5] = FormatValue(comment);
        WriteLine((string)ConcatArray(parts));
      }
      
      /// <summary>
      /// A blank line moves Start to Comment but leaves Section unchanged, so section content can
      /// go on after it.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteBlankLine()
      {
        ThrowIfClosed();
        if (state == WriterState.Start)
          state = WriterState.Comment;
        WriteLine("");
      }
      
      /// <summary>
      /// Writes commentChar, a separator and e as one line, or an empty line when e is null. As in
      /// WriteBlankLine, any state other than Start is left as it is.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteValue(string e)
      {
        ThrowIfClosed();
        if (state == WriterState.Start)
          state = WriterState.Comment;
        if (e != null)
          WriteLine((string)ConcatObjects(commentChar, LookupString(320), e));
        else
          WriteLine("");
      }
      
      /// <summary>
      /// Passes true so that finalization is suppressed once the writer and stream are closed.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose()
      {
        Dispose(true);
      }
      
      /// <summary>
      /// The disposed flag makes repeated calls return at once. The writer is closed before its
      /// base stream, so text the writer still holds is written out before the stream closes.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      protected virtual void Dispose(bool e)
      {
        if (disposed)
          return;
        CloseWriter(output);
        CloseStream(baseStream);
        disposed = true;
        if (e)
          SuppressFinalization(this);
      }
      
      /// <summary>
      /// When autoFlush is true, the value is wrapped in double quotes first. In both cases
      /// RemoveMarkers then strips the looked-up marker text, so with autoFlush true a value abc
      /// comes out as "abc" with any markers removed.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private string QuoteIfNeeded(string e)
      {
        string o;
        if (!autoFlush)
          o = RemoveMarkers(e);
        else
          o = RemoveMarkers("\x22" + e + "\x22");
        return o;
      }
      
      /// <summary>
      /// Start and Comment throw one message and Closed throws the closed message. Every other
      /// state passes, so attribute writes go through only after WriteAssignment.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void EnsureInSection()
      {
        ThrowIfClosed();
        switch (state)
        {
          case WriterState.Start:
          case WriterState.Comment:
            throw new System.InvalidOperationException((string)LookupString(3304));
          case WriterState.Closed:
            throw new System.InvalidOperationException(ResourceStrings.ResourceLookup.GetString(3366));
        }
      }
      
      /// <summary>
      /// Each public write method runs this check first, either directly or through
      /// EnsureInSection.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ThrowIfClosed()
      {
        if (state == WriterState.Closed)
          throw new System.InvalidOperationException(ResourceStrings.ResourceLookup.GetString(3366));
      }
      
      /// <summary>
      /// Builds the trailing comment as separator, commentChar, separator and then the text. A null
      /// argument gives an empty string, so callers can append the result without checking.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private string FormatValue(string e)
      {
        if (e == null)
          return "";
        object[] parts = new object[4];
        parts[0] = ResourceStrings.ResourceLookup.GetString(320);
        parts[1] = commentChar;
        parts[2] = LookupString(320);
        parts[3] = e;
        return (string)ConcatArray(parts);
      }
      
      /// <summary>
      /// Nothing here clears the buffer, so whatever it holds is put in front of every line written
      /// until it is changed elsewhere.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void WriteRaw(string e)
      {
        WriteToOutput(output, ConcatStrings(buffer.ToString(), e));
      }
      
      /// <summary>
      /// Appends lineBreak instead of calling the writer's own WriteLine, so the line ending is
      /// whatever lineBreak holds.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void WriteLine(string e)
      {
        WriteRaw(e + lineBreak);
      }
      
      /// <summary>
      /// Every occurrence of the looked-up marker string is replaced with an empty string.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private string RemoveMarkers(string e)
      {
        return (string)ReplaceText(e, LookupString(3410), "");
      }
      
      /// <summary>
      /// A static constructor runs once, before the first use of any static member of IniWriter or
      /// the first instance is created, so bootstrap initialization comes before all of them.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      static IniWriter()
      {
        InitializeLookup();
      }
      
      /// <summary>
      /// The static helpers from here on take object arguments and cast them to the type they need,
      /// so an argument of any other type throws InvalidCastException at the cast.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GetBufferLength(object e)
      {
        return ((System.Text.StringBuilder)e).Length;
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object RemoveBufferRange(object e, int o, int length)
      {
        return ((System.Text.StringBuilder)e).Remove(o, length);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object AppendBufferChar(object e, char o)
      {
        return ((System.Text.StringBuilder)e).Append(o);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool IsOpaqueTrue()
      {
        return true;
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool IsOpaqueFalse()
      {
        return false;
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void TriggerStaticInit()
      {
        Bootstrap.StartupTrigger.Preload();
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetBaseStream(object e)
      {
        return ((System.IO.StreamWriter)e).BaseStream;
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseWriter(object e)
      {
        ((System.IO.TextWriter)e).Close();
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void FlushWriter(object e)
      {
        ((System.IO.TextWriter)e).Flush();
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object LookupString(int e)
      {
        return ResourceStrings.ResourceLookup.GetString(e);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatThree(object e, object o, object third)
      {
        return string.Concat((string)e, (string)o, (string)third);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatFour(object e, object o, object third, object fourth)
      {
        return string.Concat((string)e, (string)o, (string)third, (string)fourth);
      }
      
      /// <summary>
      /// string.Concat over an object array treats null elements as empty strings, so a null key or
      /// value in the parts array does not throw.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatArray(object e)
      {
        return string.Concat((object[])e);
      }
      
      /// <summary>
      /// Takes objects rather than strings, so commentChar is turned into text by string.Concat and
      /// a null element becomes empty.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatObjects(object e, object o, object third)
      {
        return string.Concat(e, o, third);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void CloseStream(object e)
      {
        ((System.IO.Stream)e).Close();
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void SuppressFinalization(object e)
      {
        GC.SuppressFinalize(e);
      }
      
      /// <summary>
      /// Lets static code call the protected Dispose overload; the flag decides whether
      /// finalization is suppressed.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void DisposeWriter(object e, bool o)
      {
        ((CollectionTypes.IniWriter)e).Dispose(o);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ConcatStrings(object e, object o)
      {
        return string.Concat((string)e, (string)o);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void WriteToOutput(object e, object o)
      {
        ((System.IO.TextWriter)e).Write((string)o);
      }
      
      /// <summary>
      /// string.Replace throws when the search string is null or empty, so every looked-up marker
      /// passed here has to be a non-empty string.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object ReplaceText(object e, object o, object replacement)
      {
        return ((string)e).Replace((string)o, (string)replacement);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void InitializeLookup()
      {
        AppBootstrap.Bootstrapper.Initialize();
      }
    }
    internal sealed partial class OrderedDictionary : IDictionary, ICollection, IEnumerable
    {
      /// <summary>
      /// Key-to-value table used for reads and membership tests; it holds the same pairs as
      /// entries.
      /// </summary>
      Hashtable index;
      /// <summary>
      /// DictionaryEntry items in insertion order; their positions are the indexes used by ValueAt,
      /// SetEntryAt and InsertAt.
      /// </summary>
      ArrayList entries;
      public int Count
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return entries.Count;
        }
      }
      
      public bool IsFixedSize
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return false;
        }
      }
      
      public bool IsReadOnly
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return false;
        }
      }
      
      public bool IsSynchronized
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return false;
        }
      }
      
      /// <summary>
      /// It has no range check of its own, so an out-of-range index throws
      /// ArgumentOutOfRangeException from the ArrayList indexer.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public object ValueAt(int index)
      {
        var entry = (DictionaryEntry)(entries[index]);
        return entry.Value;
      }
      
      /// <summary>
      /// Replaces the value at a position but keeps its key, then updates the lookup table with the
      /// same pair so both stores agree. Negative and past-the-end indexes throw before anything
      /// changes.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetEntryAt(int index, object value)
      {
        if (index < 0)
          throw new ArgumentOutOfRangeException((string)GetResourceString(3416));
        if (index >= Count)
          throw new ArgumentOutOfRangeException((string)GetResourceString(3416));
        DictionaryEntry entry = (DictionaryEntry)GetEntryAt(entries, index);
        object key = entry.Key;
        entries[index] = new DictionaryEntry(key, value);
        SetLookupValue(this.index, key, value);
      }
      
      public object this[object key]
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return GetLookupValue(index, key);
        }
        
        // A new key is appended through Add. For an existing key, the table is updated and the
        // entry at the key's current position is replaced, so the order stays the same.
        [MethodImpl(MethodImplOptions.NoInlining)] set
        {
          if (!index.Contains(key))
          {
            Add(key, value);
            return;
          }
          index[key] = value;
          entries[IndexOfKey(key)] = new DictionaryEntry(key, value);
        }
      }
      
      /// <summary>
      /// Returns a new list of keys in insertion order; changes made to the dictionary afterwards
      /// do not show up in it.
      /// </summary>
      public ICollection Keys
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          ArrayList currentKeys = new ArrayList();
          for (int keyIndex = 0; keyIndex < GetEntryCount(entries); keyIndex++)
            currentKeys.Add(((DictionaryEntry)GetEntryAt(entries, keyIndex)).Key);
          return currentKeys;
        }
      }
      
      /// <summary>
      /// Returns a new list of values in insertion order, copied from entries at the time of the
      /// call.
      /// </summary>
      public ICollection Values
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          ArrayList currentValues = new ArrayList();
          for (int valueIndex = 0; valueIndex < GetEntryCount(entries); valueIndex++)
            AddToEntries(currentValues, ((DictionaryEntry)entries[valueIndex]).Value);
          return currentValues;
        }
      }
      
      /// <summary>
      /// The dictionary instance itself is the lock object.
      /// </summary>
      public object SyncRoot
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get
        {
          return this;
        }
      }
      
      /// <summary>
      /// The lookup table is updated before the list. If AddToLookup throws, for example on a
      /// duplicate key, the list has not been touched yet.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Add(object key, object value)
      {
        AddToLookup(index, key, value);
        AddToEntries(entries, new DictionaryEntry(key, value));
      }
      
      /// <summary>
      /// Both stores are emptied so they stay in step.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Clear()
      {
        ClearLookup(index);
        entries.Clear();
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool Contains(object key)
      {
        return LookupContains(index, key);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopyTo(Array array, int arrayIndex)
      {
        CopyLookupTo(index, array, arrayIndex);
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CopyEntriesTo(DictionaryEntry[] array, int arrayIndex)
      {
        CopyLookupTo(index, array, arrayIndex);
      }
      
      /// <summary>
      /// The key goes into the table first, so a duplicate key throws before the list changes. An
      /// index equal to Count appends at the end.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void InsertAt(int index, object key, object value)
      {
        if (index > Count)
          throw new ArgumentOutOfRangeException((string)GetResourceString(3416));
        this.index.Add(key, value);
        entries.Insert(index, new DictionaryEntry(key, value));
      }
      
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Remove(object key)
      {
        RemoveFromLookup(index, key);
        RemoveEntryAt(entries, IndexOfKey(key));
      }
    }
  }
}
