/*
 * Sorts a list of channel numbers by the speaker location each one maps to. SortChannels copies
 * the numbers and hands them to Array.Sort with a private IComparer, which treats each channel
 * number as an index into the locations array it was given. Compare first ranks two channels by
 * their positions in a fixed preferredOrder table. When either location is missing from that
 * table, it falls back to a chain of flag tests on the masked locations. Its last branch ends with
 * a tie-break on the channel numbers themselves.
 */
using System;
using System.Collections.Generic;
using Lanteno.MultEQ4;
using Lanteno.Core;

using Lanteno.Security;
namespace Calibration
{
  public class ChannelSorter
  {
    /// <summary>
    /// A static constructor runs once, before SortChannels or the nested comparer is first used, so
    /// the VerifyCaller call happens before any sorting. If it throws, every later use of the type
    /// fails with a TypeInitializationException.
    /// </summary>
    static ChannelSorter () { SignatureVerification.VerifyCaller (); }
    /// <summary>
    /// Returns a new array with the same channel numbers in sorted order. Each value in channels
    /// must be a valid index into locations, because the comparer reads locations[channel], and an
    /// out-of-range value makes the sort throw. An empty channels array gives an empty result, and
    /// a null one fails at channels.Length.
    /// </summary>
    public static int[] SortChannels (int[] channels, ChannelLocation[] locations)
    {
      // Sorting a copy leaves the caller's array in its original order.
      int[] sorted = new int[channels.Length];
      channels.CopyTo(sorted, 0);
      // Array.Sort boxes each int and passes it to the non-generic Compare below, and only the
      // sign of each result matters.
      Array.Sort(sorted, new ChannelLocationComparer(locations));
     return sorted;
    }

/// <summary>
/// Orders two channel numbers by the ChannelLocation values that componentMap holds at those
/// indices. The numbers themselves matter only in the final tie-break.
/// </summary>
private class ChannelLocationComparer : System.Collections.IComparer
{
  /// <summary>
  /// Holds the caller's locations array by reference, indexed by channel number.
  /// </summary>
  private ChannelLocation[] componentMap;
  public ChannelLocationComparer (ChannelLocation[] component_map)
  {
    componentMap = component_map;
  }
  /// <summary>
  /// Fixed ranking for known locations. When both channels' locations are found here, their
  /// position difference decides and no flag rule runs. Matching is by exact value, so a location
  /// with any extra flag is not found. The order starts with the front entries, then the right,
  /// back and left ones, then entries with HIGH or TOP, then DOLBY_ELEVATION entries, with the
  /// subwoofer entries last.
  /// </summary>
  private static ChannelLocation[] preferredOrder = 
  {
ChannelLocation.LEFT_FRONT, ChannelLocation.CENTER_FRONT, ChannelLocation.RIGHT_FRONT, 
ChannelLocation.RIGHT | ChannelLocation.FRONT | ChannelLocation.SURROUND,  ChannelLocation.RIGHT_SURROUND, 
  ChannelLocation.RIGHT_SURROUND_A, ChannelLocation.RIGHT_SURROUND_B, 
 
  ChannelLocation.RIGHT | ChannelLocation.SPEAKER_A | ChannelLocation.SPEAKER_B | ChannelLocation.SURROUND | 
    ChannelLocation.STANDARD_RIGHT | ChannelLocation.STANDARD_SUBWOOFER, 
 
  ChannelLocation.RIGHT_BACK, ChannelLocation.CENTER_BACK, ChannelLocation.LEFT_BACK, 
 
  ChannelLocation.LEFT | ChannelLocation.SPEAKER_A | ChannelLocation.SPEAKER_B | ChannelLocation.SURROUND | 
    ChannelLocation.STANDARD_LEFT | ChannelLocation.STANDARD_SUBWOOFER, 
 
  ChannelLocation.LEFT_SURROUND_B, ChannelLocation.LEFT_SURROUND_A, ChannelLocation.LEFT_SURROUND, 
  ChannelLocation.LEFT | ChannelLocation.FRONT | ChannelLocation.SURROUND,  ChannelLocation.LEFT | 
  ChannelLocation.FRONT | ChannelLocation.HIGH, ChannelLocation.CENTER | ChannelLocation.FRONT | ChannelLocation.HIGH,
   ChannelLocation.RIGHT | ChannelLocation.FRONT | ChannelLocation.HIGH,
 ChannelLocation.RIGHT | ChannelLocation.FRONT | ChannelLocation.TOP, ChannelLocation.RIGHT | 
  ChannelLocation.SURROUND | ChannelLocation.TOP,  ChannelLocation.RIGHT | ChannelLocation.BACK | ChannelLocation.TOP, 
  ChannelLocation.RIGHT | ChannelLocation.FRONT | ChannelLocation.SURROUND | ChannelLocation.HIGH, 
   ChannelLocation.RIGHT | ChannelLocation.SURROUND | ChannelLocation.HIGH, ChannelLocation.RIGHT | 
  ChannelLocation.SURROUND | ChannelLocation.BACK | ChannelLocation.HIGH, ChannelLocation.RIGHT | 
  ChannelLocation.BACK | ChannelLocation.HIGH,  ChannelLocation.CENTER | ChannelLocation.BACK | ChannelLocation.HIGH,
   ChannelLocation.LEFT | ChannelLocation.BACK | ChannelLocation.HIGH, ChannelLocation.LEFT | ChannelLocation.SURROUND |
   ChannelLocation.BACK | ChannelLocation.HIGH,  ChannelLocation.LEFT | ChannelLocation.SURROUND | ChannelLocation.HIGH, 
   ChannelLocation.LEFT | ChannelLocation.FRONT | ChannelLocation.SURROUND | ChannelLocation.HIGH, ChannelLocation.LEFT 
   | ChannelLocation.BACK | ChannelLocation.TOP,  ChannelLocation.LEFT | ChannelLocation.SURROUND | ChannelLocation.TOP, 
   ChannelLocation.LEFT | ChannelLocation.FRONT | ChannelLocation.TOP, ChannelLocation.LEFT | ChannelLocation.FRONT | 
    ChannelLocation.DOLBY_ELEVATION, ChannelLocation.CENTER | ChannelLocation.FRONT | ChannelLocation.DOLBY_ELEVATION, 
    ChannelLocation.RIGHT | ChannelLocation.FRONT | ChannelLocation.DOLBY_ELEVATION,  ChannelLocation.RIGHT | 
    ChannelLocation.SURROUND | ChannelLocation.DOLBY_ELEVATION, ChannelLocation.RIGHT | ChannelLocation.BACK | 
    ChannelLocation.DOLBY_ELEVATION, ChannelLocation.CENTER | ChannelLocation.BACK | ChannelLocation.DOLBY_ELEVATION, 
    ChannelLocation.LEFT | ChannelLocation.BACK | ChannelLocation.DOLBY_ELEVATION,  ChannelLocation.LEFT | ChannelLocation.SURROUND | 
    ChannelLocation.DOLBY_ELEVATION,  ChannelLocation.SUBWOOFER, ChannelLocation.LEFT_SUBWOOFER, ChannelLocation.RIGHT_SUBWOOFER, 
  ChannelLocation.FRONT_SUBWOOFER, ChannelLocation.BACK_SUBWOOFER, ChannelLocation.MAIN_SUBWOOFER, ChannelLocation.LFE_SUBWOOFER, 
  ChannelLocation.SPEAKER_A | ChannelLocation.LOC_SUBWOOFER | ChannelLocation.STANDARD_SUBWOOFER, 
  ChannelLocation.SPEAKER_B | ChannelLocation.LOC_SUBWOOFER | ChannelLocation.STANDARD_SUBWOOFER, 
  ChannelLocation.SPEAKER_A | ChannelLocation.SPEAKER_B | ChannelLocation.LOC_SUBWOOFER | ChannelLocation.STANDARD_SUBWOOFER
    };
    
    /// <summary>
    /// Rules are tried in order and the first one that separates the pair decides. A negative
    /// result puts x first, a positive one puts y first, and 0 means no rule told them apart.
    /// </summary>
    public virtual int Compare(object x, object y)
    {
// The arguments are the boxed ints from the array being sorted; any other type throws
// InvalidCastException when unboxed.
int xIndex =(int)x,yIndex = (int)y;
ChannelLocation xLocation=componentMap[xIndex],
  yLocation=componentMap[yIndex];
// Array.IndexOf returns -1 for a location that is not in preferredOrder.
int xOrder =Array.IndexOf(preferredOrder,xLocation),
  yOrder = Array.IndexOf (preferredOrder, yLocation);
// The table is used only when both locations are found. If just one is, it gets no priority from
// the table and both go through the flag rules.
if (xOrder != -1)
{
// Example: LEFT_FRONT at position 0 and RIGHT_FRONT at position 2 give 0 - 2 = -2, so left front
// sorts first.
if (yOrder != -1) 
return xOrder - yOrder;
} 
// All flag rules below look only at the bits kept by the LANTENO mask.
ChannelLocation xMasked = componentMap [xIndex]  &  ChannelLocation.LANTENO,
  yMasked = componentMap [yIndex]  & ChannelLocation.LANTENO;
// Stays 0 unless a later group assigns it; many rules return directly instead.
int result = 0;
      // An exact LEFT_FRONT goes ahead of everything else. This test uses the unmasked value.
      if (componentMap [xIndex] == ChannelLocation.LEFT_FRONT && componentMap [yIndex] != ChannelLocation.LEFT_FRONT)
return -1;
if (componentMap [yIndex] == ChannelLocation.LEFT_FRONT && componentMap [xIndex] != ChannelLocation.LEFT_FRONT)
return 1;
// Next, an exact LEFT|CENTER|FRONT|HIGH goes first. Two equal locations fall through both tests.
if (componentMap [xIndex] == (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.FRONT|ChannelLocation.HIGH)  && componentMap [yIndex] != (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.FRONT|ChannelLocation.HIGH) )
return -1;
if (componentMap [yIndex] == (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.FRONT|ChannelLocation.HIGH)  && componentMap [xIndex] != (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.FRONT|ChannelLocation.HIGH) )
return 1;
// When x has HIGH and y also has HIGH, the pair is ordered within the HIGH group below. When y
// lacks HIGH, x goes first only if y has LOC_SUBWOOFER; otherwise x goes after.
if ((xMasked & ChannelLocation.HIGH) == ChannelLocation.HIGH)  {
if ((yMasked & ChannelLocation.HIGH) == ChannelLocation.HIGH) {
// Among two HIGH channels, one whose CENTER and FRONT bits are CENTER alone goes first.
if ((xMasked & (ChannelLocation.CENTER|ChannelLocation.FRONT)) == ChannelLocation.CENTER && (yMasked & (ChannelLocation.CENTER|ChannelLocation.FRONT)) != ChannelLocation.CENTER)
return -1;
if ((yMasked & (ChannelLocation.CENTER|ChannelLocation.FRONT)) == ChannelLocation.CENTER && (xMasked & (ChannelLocation.CENTER|ChannelLocation.FRONT)) != ChannelLocation.CENTER)
return 1;
// HIGH with FRONT goes before HIGH without FRONT. Two front ones are ordered LEFT, then CENTER,
// then RIGHT, and they tie at 0 if none of these bits tells them apart.
if ((xMasked & ChannelLocation.FRONT) == ChannelLocation.FRONT)
{
if ((yMasked & ChannelLocation.FRONT) != ChannelLocation.FRONT )
return -1;
if ((xMasked & ChannelLocation.LEFT) == ChannelLocation.LEFT && (yMasked & ChannelLocation.LEFT) != ChannelLocation.LEFT)
return -1;
if ((yMasked & ChannelLocation.LEFT) == ChannelLocation.LEFT && (xMasked & ChannelLocation.LEFT) != ChannelLocation.LEFT)
return 1;
if ((xMasked & ChannelLocation.CENTER) == ChannelLocation.CENTER && (yMasked & ChannelLocation.CENTER) != ChannelLocation.CENTER)
return -1;
if ((yMasked & ChannelLocation.CENTER) == ChannelLocation.CENTER && (xMasked & ChannelLocation.CENTER) != ChannelLocation.CENTER)
return 1;
if ((xMasked & ChannelLocation.RIGHT) == ChannelLocation.RIGHT && (yMasked & ChannelLocation.RIGHT) != ChannelLocation.RIGHT)
return -1;
if ((yMasked & ChannelLocation.RIGHT) == ChannelLocation.RIGHT && (xMasked & ChannelLocation.RIGHT) != ChannelLocation.RIGHT)
return 1;
return 0;
}
// x lacks FRONT at this point, so a FRONT y leads.
if ((yMasked & ChannelLocation.FRONT) == ChannelLocation.FRONT)
return 1;
// Non-front HIGH pairs go in this order: RIGHT|SURROUND first, then BACK (with RIGHT before LEFT
// inside BACK), then LEFT|SURROUND. Anything else ties at 0.
if ((xMasked & (ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.RIGHT|ChannelLocation.SURROUND) && (yMasked & (ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.RIGHT|ChannelLocation.SURROUND))
return -1;
if ((yMasked & (ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.RIGHT|ChannelLocation.SURROUND) && (xMasked & (ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.RIGHT|ChannelLocation.SURROUND))
return 1;
if ((xMasked & ChannelLocation.BACK) == ChannelLocation.BACK)
{
if ((yMasked & ChannelLocation.BACK) == ChannelLocation.BACK)
{
if ((xMasked & ChannelLocation.RIGHT) == ChannelLocation.RIGHT && (yMasked & ChannelLocation.RIGHT) != ChannelLocation.RIGHT)
return -1;
if ((yMasked & ChannelLocation.RIGHT) == ChannelLocation.RIGHT && (xMasked & ChannelLocation.RIGHT) != ChannelLocation.RIGHT)
return 1;
if ((xMasked & ChannelLocation.LEFT) == ChannelLocation.LEFT && (yMasked & ChannelLocation.LEFT) != ChannelLocation.LEFT)
return -1;
if ((yMasked & ChannelLocation.LEFT) == ChannelLocation.LEFT && (xMasked & ChannelLocation.LEFT) != ChannelLocation.LEFT)
return 1;
return 0;
}
else
return -1;
}
if ((yMasked & ChannelLocation.BACK) == ChannelLocation.BACK )
return 1;
if ((xMasked & (ChannelLocation.LEFT|ChannelLocation.SURROUND)) == (ChannelLocation.LEFT|ChannelLocation.SURROUND) && (yMasked & (ChannelLocation.LEFT|ChannelLocation.SURROUND)) != (ChannelLocation.LEFT|ChannelLocation.SURROUND))
return -1;
if ((yMasked & (ChannelLocation.LEFT|ChannelLocation.SURROUND)) == (ChannelLocation.LEFT|ChannelLocation.SURROUND) && (xMasked & (ChannelLocation.LEFT|ChannelLocation.SURROUND)) != (ChannelLocation.LEFT|ChannelLocation.SURROUND))
return 1;
return 0;
}
// Mixed pair where only x has HIGH: a subwoofer y sorts after x, and any other y sorts before it.
if ((yMasked & ChannelLocation.LOC_SUBWOOFER) == ChannelLocation.LOC_SUBWOOFER ) 
return -1;
return 1;
}
 
// Mirror of the case above with y HIGH, so past this point neither location has HIGH.
if ((yMasked & ChannelLocation.HIGH) == ChannelLocation.HIGH)
{
if ((xMasked & ChannelLocation.LOC_SUBWOOFER) == ChannelLocation.LOC_SUBWOOFER ) 
return 1;
return -1;
}
// LFE channels go after non-LFE ones.
if ((xMasked & ChannelLocation.LFE) == ChannelLocation.LFE && (yMasked & ChannelLocation.LFE) != ChannelLocation.LFE)
return 1;
if ((yMasked & ChannelLocation.LFE) == ChannelLocation.LFE && (xMasked & ChannelLocation.LFE) != ChannelLocation.LFE)
return -1;
// When the bits under mask 0x04000800 differ, their raw difference decides. Example: x with 0x800
// set and y with neither bit gives 0x800 - 0 = 2048, so x sorts after y.
if ( ((int)xMasked & 0x04000800) != ((int)yMasked & 0x04000800) )
result = ((int)xMasked & 0x04000800) - ((int)yMasked & 0x04000800);
else if ((xMasked & ChannelLocation.FRONT) == ChannelLocation.FRONT && (yMasked & ChannelLocation.FRONT) == ChannelLocation.FRONT ) {
// Both FRONT: the default is the raw difference of the masked values, and the ladder below can
// override it. Over the LEFT/CENTER/RIGHT/SURROUND bits, a channel matching an earlier pattern
// goes before one that does not, in this order: LEFT|CENTER, CENTER, CENTER|RIGHT, RIGHT,
// RIGHT|SURROUND. The result != 0 test lets identical masked values keep 0.
result = (int) xMasked - (int)yMasked;
if ((xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.LEFT|ChannelLocation.CENTER) && (yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.LEFT|ChannelLocation.CENTER) && result != 0)
return -1;
if ((yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.LEFT|ChannelLocation.CENTER) && (xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.LEFT|ChannelLocation.CENTER) && result != 0)
return 1;
if ((xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == ChannelLocation.CENTER && (yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != ChannelLocation.CENTER && result != 0)
return -1;
if ((yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == ChannelLocation.CENTER && (xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != ChannelLocation.CENTER && result != 0)
return 1;
if ((xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.CENTER|ChannelLocation.RIGHT) && (yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.CENTER|ChannelLocation.RIGHT) && result != 0)
return -1;
if ((yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.CENTER|ChannelLocation.RIGHT) && (xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.CENTER|ChannelLocation.RIGHT) && result != 0)
return 1;
if ((xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == ChannelLocation.RIGHT && (yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != ChannelLocation.RIGHT && result != 0)
return -1;
if ((yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == ChannelLocation.RIGHT && (xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != ChannelLocation.RIGHT && result != 0)
return 1;
if ((xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.RIGHT|ChannelLocation.SURROUND) && (yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.RIGHT|ChannelLocation.SURROUND) && result != 0)
return -1;
if ((yMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) == (ChannelLocation.RIGHT|ChannelLocation.SURROUND) && (xMasked & (ChannelLocation.LEFT|ChannelLocation.CENTER|ChannelLocation.RIGHT|ChannelLocation.SURROUND)) != (ChannelLocation.RIGHT|ChannelLocation.SURROUND) && result != 0)
return 1 ;
}
else if ((xMasked & ChannelLocation.RIGHT) == ChannelLocation.RIGHT
&& (yMasked & ChannelLocation.RIGHT) == ChannelLocation.RIGHT ) {
// Both RIGHT: the default is x minus y over mask 0x4F8, so the larger masked value sorts later.
// Over the SPEAKER_A/SPEAKER_B/FRONT/SURROUND/BACK/HIGH bits, the ladder puts FRONT|HIGH, then
// FRONT alone, then FRONT|SURROUND, then SURROUND alone ahead of a channel with a different
// pattern.
result = ((int)xMasked & 0x4F8)-((int)yMasked & 0x4F8);
if ((xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == (ChannelLocation.FRONT|ChannelLocation.HIGH) && result != 0)
return -1;
if ((yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == (ChannelLocation.FRONT|ChannelLocation.HIGH) && result != 0)
return 1;
if ((xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == ChannelLocation.FRONT && (yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != ChannelLocation.FRONT && result != 0)
return -1;
if ((yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == ChannelLocation.FRONT && (xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != ChannelLocation.FRONT && result != 0)
return 1;
if ((xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == (ChannelLocation.FRONT|ChannelLocation.SURROUND) && (yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != (ChannelLocation.FRONT|ChannelLocation.SURROUND) && result != 0)
return -1;
if ((yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == (ChannelLocation.FRONT|ChannelLocation.SURROUND) && (xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != (ChannelLocation.FRONT|ChannelLocation.SURROUND) && result != 0)
return 1;
if ((xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == ChannelLocation.SURROUND && (yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != ChannelLocation.SURROUND && result != 0)
return -1;
if ((yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == ChannelLocation.SURROUND && (xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != ChannelLocation.SURROUND && result != 0)
return 1;

}
else if ((xMasked & ChannelLocation.LEFT) == ChannelLocation.LEFT 
&& (yMasked & ChannelLocation.LEFT) == ChannelLocation.LEFT) {
 
  // Both LEFT: the difference is reversed to y minus x over mask 0x0F8, so the larger masked value
  // sorts first. The ladder pushes FRONT|SURROUND, then SURROUND alone, after other patterns.
  // Example with no ladder pattern matching: x at 0x08 and y at 0x10 give 0x10 - 0x08 = 8, so x
  // sorts after y.
  result = ((int)yMasked & 0x0F8) -((int)xMasked & 0x0F8);
 if ((xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == (ChannelLocation.FRONT|ChannelLocation.SURROUND) && (yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != (ChannelLocation.FRONT|ChannelLocation.SURROUND) && result != 0)
return 1;
if ((yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == (ChannelLocation.FRONT|ChannelLocation.SURROUND) && (xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != (ChannelLocation.FRONT|ChannelLocation.SURROUND) && result != 0)
return -1;
if ((xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == ChannelLocation.SURROUND && (yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != ChannelLocation.SURROUND && result != 0)
return 1;
if ((yMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) == ChannelLocation.SURROUND && (xMasked & (ChannelLocation.SPEAKER_A|ChannelLocation.SPEAKER_B|ChannelLocation.FRONT | ChannelLocation.SURROUND
 | ChannelLocation.BACK | ChannelLocation.HIGH)) != ChannelLocation.SURROUND && result != 0)
return -1;

}
else if ((xMasked & (ChannelLocation.SURROUND|ChannelLocation.BACK)) != 0
&& (yMasked & (ChannelLocation.SURROUND|ChannelLocation.BACK)) != 0) {
 
  // Both have SURROUND or BACK and fell through the groups above: reversed difference of the bits
  // under mask 0x7. Example: x at 1 and y at 4 give 4 - 1 = 3, so x sorts after y.
  result = ((int) yMasked & 0x7) 
  - ((int) xMasked & 0x7);
}
else {
// Remaining mixed pairs: a FRONT channel goes first.
if ((xMasked & ChannelLocation.FRONT) != 0 )
return -1;
if ((yMasked & ChannelLocation.FRONT) != 0 )
return 1;
// A location with no LCR bit is ranked as if it were CENTER. Only the local copies change;
// componentMap is not touched.
if ((yMasked & ChannelLocation.LCR) == 0) 
yMasked |=  ChannelLocation.CENTER;
if ((xMasked & ChannelLocation.LCR) == 0) 
xMasked |= ChannelLocation.CENTER;
// Ascending difference of the 0x7 bits. Example: x at 2 and y at 1 give 1, so x sorts after y.
result = ((int)xMasked 
& 0x7)-((int)yMasked & 0x7);

// On a tie, the 0x0F8 bits are compared in ascending order. The 0x04000800 bits are already equal
// on this path, because unequal ones were handled by the first branch of this chain.
if (result == 0 &&  ((int)xMasked & 0x04000800) 
  == ((int)yMasked & 0x04000800)) 
result = ((int)xMasked & 0x0F8)-((int)yMasked & 0x0F8);
// Last resort is the channel numbers, with the lower number first, so two distinct channels
// reaching this point never compare equal.
if (result == 0) 
result = xIndex-yIndex;

}
 // Groups that assign result without returning come here, including any ladder that matched
 // nothing. A 0 leaves the pair's order to Array.Sort, which does not keep input order.
 return result;
}
  }
  }
}
