/*
 * Turns a comma-separated navigation state string into a NavigationStack. Every read moves a
 * shared startIndex past the value and its comma, so the reads must follow the layout: version,
 * entry count, current index, then for each entry a name length, the name, a parameter type id
 * and, if that id is nonzero, a value length and the value. Names and values are cut by length
 * rather than split at commas, so they may themselves contain commas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Alvetra.Mvvm
{
  internal static class NavigationStackParser
  {
    private const int SerializationVersion = 1;

    public static NavigationStack Parse(string state)
    {
      var length = state.Length;
      var startIndex = 0;
      var version = ReadNumber(state, ref startIndex);

      if (version != SerializationVersion)
        throw new FormatException("Unknown navigation state format.");

      var stackSize = ReadNumber(state, ref startIndex);
      var navigationStack = new NavigationStack
      {
        // no LinkedList here, since the items are indexed
        Items = new List<NavigationStackItem>(stackSize),
        CurrentIndex = ReadNumber(state, ref startIndex)
      };

      // The loop also stops when the string runs out, so Items can end up with fewer than
      // stackSize entries.
      for (var i = 0; i < stackSize && startIndex < length; i++)
      {
        var tokenLength = ReadNumber(state, ref startIndex);
        // A zero-length page name is rejected as malformed.
        if (tokenLength == 0)
          throw new FormatException("Invalid navigation state format.");
        var stackItem = new NavigationStackItem();
        stackItem.PageTypeName = ReadSubstring(state, ref startIndex, tokenLength);

        var paramType = ReadNumber(state, ref startIndex);
        // Type id 0 means no parameter, so Parameter stays null.
        if (paramType != 0)
        {
          var type = ResolveType(paramType);
          var paramLength = ReadNumber(state, ref startIndex);
          var stringValue = paramLength == 0 ? string.Empty : ReadSubstring(state, ref startIndex, paramLength);
          // ChangeType cannot read a Guid. Invariant culture keeps numbers like "1.5" readable
          // regardless of the device language.
          stackItem.Parameter = type == typeof(Guid)
            ? Guid.Parse(stringValue)
            : Convert.ChangeType(stringValue, type, CultureInfo.InvariantCulture);
        }

        navigationStack.Items.Add(stackItem);
      }
      return navigationStack;
    }

    /// <summary>
    /// Maps a numeric type id to a CLR type. Ids 0, 13 to 15 and any other unlisted id give null.
    /// </summary>
    private static Type ResolveType(int paramTypeId)
    {
      switch (paramTypeId)
      {
        case 0:
          // should not happen
          return null;
        case 1:
          return typeof(Byte);
        case 2:
          return typeof(Int16);
        case 3:
          return typeof(UInt16);
        case 4:
          return typeof(Int32);
        case 5:
          return typeof(UInt32);
        case 6:
          return typeof(Int64);
        case 7:
          return typeof(UInt64);
        case 8:
          return typeof(Single);
        case 9:
          return typeof(Double);
        case 10:
          return typeof(Char);
        case 11:
          return typeof(Boolean);
        case 12:
          return typeof(String);
        case 16:
          return typeof(Guid);
      }
      return null;
    }

    private static string ReadSubstring(string str, ref int startIndex, int length)
    {
      var result = str.Substring(startIndex, length);
      // Skips the value plus one character for its trailing comma. For example, reading length 4
      // from "Main,4" at 0 returns "Main" and leaves startIndex at 5.
      startIndex += length + 1;
      return result;
    }

    private static int ReadNumber(string str, ref int startIndex)
    {
      var s = ReadToComma(str, ref startIndex);
      if (s == null)
        throw new FormatException();
      // Whitespace around the digits is allowed but a sign is not, so "-1" throws FormatException.
      var result = int.Parse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture);
      return result;
    }

    private static string ReadToComma(string str, ref int startIndex)
    {
      // With no further comma the rest of the string is taken and startIndex ends one past Length.
      // For example, "1,2" read from 2 gives "2" and startIndex 4.
      var endIndex = str.IndexOf(',', startIndex);
      if (endIndex < 0)
      {
        endIndex = str.Length;
      }
      var s = str.Substring(startIndex, endIndex - startIndex);
      startIndex = endIndex + 1;
      return s;
    }
  }
}
