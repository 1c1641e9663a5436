/*
 * Models a named channel tag whose position or kind is stored as a map from ChannelMetadata to
 * that metadata's allowed values, plus a fixed set of predefined tags built once by the static
 * constructor and guarded against edits. Instances raise property-change notifications for Name,
 * Description and IsMicrophone, and raise PropertyChanging2 whenever a metadata entry is added,
 * replaced or removed. IsMicrophone is derived from the ChannelTagTypeData entry and is recomputed
 * after every metadata write, and for every tag in ChannelManager's current collection by
 * UpdateAllMics. Equality rests on Name plus TagComparer, while HasSameLeftRightMetadata pairs
 * tags that differ only in LeftToRightData.
 */
namespace Lanteno.HardwareApi {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.Serialization;
  using Lanteno.Core;
  using Support;
  using App;
  [DataContract]
  public class ChannelTag : NotifyPropertyChangingImpl, IEquatable<ChannelTag>, INamedItem, INotifyPropertyChanged, INotifyPropertyChanging {
    /// <summary>
    /// Upper bound of the numbered microphone tags added by the static constructor; its loop runs
    /// from 1 to 8 inclusive, so eight such tags are created.
    /// </summary>
    private const int MaxTuningMicChannelCount = 8;
    [DataMember(Name = "Name")]
    private string _name;
    [DataMember(Name = "Description")]
    private string _description;
    [DataMember(Name = "IsPredefined")]
    private bool _isPredefined;
    [DataMember(Name = "IsHidden")]
    private bool _isHidden;
    /// <summary>
    /// Only keys that carry a value are present: GetMetadataValue returns null for an absent key,
    /// and SetMetadataValue removes the key instead of storing null. DataContract deserialization
    /// does not run field initializers, so on a deserialized object this dictionary comes from the
    /// stored data.
    /// </summary>
    [DataMember(Name = "MetadataValues")]
    private Dictionary<ChannelMetadata, ChannelMetadata.MetadataValue> _metadataValues = new Dictionary<ChannelMetadata, ChannelMetadata.MetadataValue>();
    /// <summary>
    /// Not a data member, so deserialization does not restore it; it is derived from the
    /// ChannelTagTypeData entry through IsMicrophoneLocation.
    /// </summary>
    private bool _isMicrophone;
    /// <summary>
    /// Tags built through this constructor are never predefined, so their Name, Description and
    /// metadata stay editable.
    /// </summary>
    internal ChannelTag(Dictionary<ChannelMetadata, string> dictionary, string name, string description, bool isHidden) : this(dictionary, name, description, isHidden, false) {}
    /// <summary>
    /// The order matters: _isPredefined is assigned only after Name, Description and the metadata
    /// are set, because those setters throw for predefined tags and every predefined tag would fail
    /// to construct otherwise. Each dictionary string is parsed by its own metadata's
    /// ParseMetadataValue and then checked by SetMetadataValue against that metadata's allowed
    /// Values.
    /// </summary>
    private ChannelTag(Dictionary<ChannelMetadata, string> dictionary, string name, string description, bool isHidden, bool isPredefined) {
      Name = name;
      Description = description;
      foreach (var item in dictionary) {
        ChannelMetadata metadata = item.Key;
        SetMetadataValue(metadata, metadata.ParseMetadataValue(item.Value));
      }
      _isPredefined = isPredefined;
      _isHidden = isHidden;
      // SetMetadataValue already recomputes this per entry, but with an empty dictionary this line
      // is the only place the flag is computed.
      IsMicrophone = IsMicrophoneLocation();
    }

    /// <summary>
    /// Builds 21 named tags and eight numbered ones, 29 in all, into PredefinedChannelTags, and
    /// makes ReservedNames from their 29 names plus one extra resource string, 30 names. The list
    /// places Sub right after Center, so the collection's order differs from the assignment order
    /// below.
    /// </summary>
    static ChannelTag() {
      Left = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)} }, ResourceStrings.GetString(2840), ResourceStrings.GetString(2840), false, true);
      Right = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)} }, ResourceStrings.GetString(2862), ResourceStrings.GetString(2862), false, true); 
      LeftFront = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2900) } }, ResourceStrings.GetString(8878), ResourceStrings.GetString(8878), false, true);
      RightFront = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2900) } }, ResourceStrings.GetString(8899), ResourceStrings.GetString(8899), false, true);
      Center = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2849)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2900) } }, ResourceStrings.GetString(2849), ResourceStrings.GetString(8922), false, true);
  
      LeftSurround = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2911) } }, ResourceStrings.GetString(8995), ResourceStrings.GetString(8995), false, true);
      RightSurround = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2911) } }, ResourceStrings.GetString(9022), ResourceStrings.GetString(9022), false, true);
      LeftBack = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9051), ResourceStrings.GetString(9051), false, true);
      RightBack = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9070), ResourceStrings.GetString(9070), false, true);
    
      LeftWide = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9091), ResourceStrings.GetString(9091), false, true);
      RightWide = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9110), ResourceStrings.GetString(9110), false, true);
      LeftHeight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2900) } }, ResourceStrings.GetString(9131), ResourceStrings.GetString(9131), false, true);
      RightHeight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2900) } }, ResourceStrings.GetString(9154), ResourceStrings.GetString(9154), false, true);
      LeftSideHeight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9179), ResourceStrings.GetString(9179), false, true);
      RightSideHeight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9212), ResourceStrings.GetString(9212), false, true);
      LeftRearHeight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9247), ResourceStrings.GetString(9247), false, true);
      RightRearHeight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    { ChannelMetadata.FrontToBackData, ResourceStrings.GetString(2928) } }, ResourceStrings.GetString(9280), ResourceStrings.GetString(9280), false, true);
  
      Sub = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.ChannelTagTypeData, ResourceStrings.GetString(3003)} }, ResourceStrings.GetString(9315), ResourceStrings.GetString(3003), false, true);
      SubLeft = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2840)},    {ChannelMetadata.ChannelTagTypeData, ResourceStrings.GetString(3003)} }, ResourceStrings.GetString(9322), ResourceStrings.GetString(9322), false, true);
      SubRight = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.LeftToRightData, ResourceStrings.GetString(2862)},    {ChannelMetadata.ChannelTagTypeData, ResourceStrings.GetString(3003)} }, ResourceStrings.GetString(9339), ResourceStrings.GetString(9339), false, true);
  
      // MainMic's ChannelTagTypeData comes from resource string 3094, the same string
      // IsMicrophoneLocation parses, so MainMic and the numbered tags below start with
      // IsMicrophone true.
      MainMic = new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.ChannelTagTypeData, ResourceStrings.GetString(3094)} }, ResourceStrings.GetString(9358), ResourceStrings.GetString(9375), false, true);
  
      var x = new List<ChannelTag>() {Left, Right, LeftFront, RightFront, Center, Sub, LeftSurround, RightSurround, LeftBack, RightBack, LeftWide, RightWide, LeftHeight, RightHeight, LeftSideHeight, RightSideHeight, LeftRearHeight, RightRearHeight, SubLeft, SubRight, MainMic };
      for (int i = 1; i <= MaxTuningMicChannelCount; i++) {
        // The loop counter is appended as text: for i = 3 the name is resource string 9406
        // followed by "3", and the description is resource string 9415 followed by "3".
        x.Add(new ChannelTag(new Dictionary<ChannelMetadata, string> { {ChannelMetadata.ChannelTagTypeData, ResourceStrings.GetString(3094)} }, ResourceStrings.GetString(9406) + i, ResourceStrings.GetString(9415) + i, false, true));
      }
      PredefinedChannelTags = new ReadOnlyCollection<ChannelTag>(x);
      // The Select and Concat are deferred; ToList evaluates them once, so ReservedNames is a
      // fixed snapshot.
      var reservedNames = PredefinedChannelTags.Select(c => c.Name).Concat(new[] { ResourceStrings.GetString(9438) });
      ReservedNames = new ReadOnlyCollection<string>(reservedNames.ToList());
    }
  
    /// <summary>
    /// Throws for predefined tags and does nothing when the value is unchanged. OnPropertyChanging
    /// receives the new value before the field changes. If OnPropertyChanged throws, the old value
    /// is restored with a second changing and changed pair, and the exception is rethrown, so the
    /// field never keeps a name whose notification failed.
    /// </summary>
    public virtual string Name { get { return _name; } set { if (_isPredefined) throw new InvalidOperationException(ResourceStrings.GetString(8320)); if (_name != value) { OnPropertyChanging(ResourceStrings.GetString(2524), value); var original = _name; _name = value; try { OnPropertyChanged(() => Name); } catch (Exception) { OnPropertyChanging(ResourceStrings.GetString(2524), original); _name = original; OnPropertyChanged(() => Name); throw; } } } }
    /// <summary>
    /// Same guard and change check as Name, but the new value stays in place if OnPropertyChanged
    /// throws.
    /// </summary>
    public virtual string Description { get { return _description; } set { if (_isPredefined) throw new InvalidOperationException(ResourceStrings.GetString(8441)); if (_description != value) { OnPropertyChanging(ResourceStrings.GetString(8577), value); _description = value;  OnPropertyChanged(() => Description); } } }
    public bool IsPredefined { get { return _isPredefined; } }
    public bool IsHidden { get { return _isHidden; } }
  
    /// <summary>
    /// Throws for predefined tags and for a null metadata key. A null value removes the entry; a
    /// non-null value must be one of metadata.Values or the call throws.
    /// </summary>
    public void SetMetadataValue(ChannelMetadata metadata, ChannelMetadata.MetadataValue value) {
      if (_isPredefined) throw new InvalidOperationException(ResourceStrings.GetString(8600));
      if (metadata == null) throw new ArgumentNullException(ResourceStrings.GetString(8748));
      // Removing an absent key is a no-op and raises no event.
      if (value == null) {
        if (_metadataValues.ContainsKey(metadata)) {
          _metadataValues.Remove(metadata);
          OnMetadataUpdated(metadata);
        }
      }
      else if (!metadata.Values.Contains(value)) throw new InvalidOperationException(ResourceStrings.GetString(8757));
      else if (!_metadataValues.ContainsKey(metadata) || !_metadataValues[metadata].Equals(value)) {
        // Reached only when the value is allowed and either nothing was stored for this key or the
        // stored value differs, so PropertyChanging2 fires only on a real change.
        _metadataValues[metadata] = value;
        OnMetadataUpdated(metadata);
      }
      // Runs after every successful call, even when nothing changed; the IsMicrophone setter
      // notifies only when the flag actually flips.
      IsMicrophone = IsMicrophoneLocation();
    }
  
    /// <summary>
    /// Returns null when the tag has no entry for this metadata, so callers must treat null as "not
    /// set".
    /// </summary>
    public ChannelMetadata.MetadataValue GetMetadataValue(ChannelMetadata metadata) {
      if (metadata == null) throw new ArgumentNullException(ResourceStrings.GetString(8748));
      return _metadataValues.ContainsKey(metadata) ? _metadataValues[metadata] : null;
    }
  
    /// <summary>
    /// The public setter works even on predefined tags, but the next metadata write or
    /// UpdateAllMics overwrites it with the derived value.
    /// </summary>
    public bool IsMicrophone {
      get { return _isMicrophone; }
      set { if (value != _isMicrophone) { _isMicrophone = value; OnPropertyChanged(() => IsMicrophone); } }
    }
    /// <summary>
    /// Parses resource string 3094 as a ChannelTagTypeData value and compares it with the stored
    /// entry; a missing entry yields null from GetMetadataValue and so gives false.
    /// </summary>
    private bool IsMicrophoneLocation() {
      ChannelMetadata md = ChannelMetadata.ChannelTagTypeData;
      var v = md.ParseMetadataValue(ResourceStrings.GetString(3094));
      return v.Equals(GetMetadataValue(md));
    }
  
    /// <summary>
    /// Occurs when metadata changes on this channel.
    /// </summary>
    public event EventHandler<ChannelChangedEventArgs> PropertyChanging2;
    /// <summary>
    /// Copies the event to a local first so a handler removed between the null check and the call
    /// cannot cause a call on null. The metadata key is passed in the event arguments.
    /// </summary>
    private void OnMetadataUpdated(ChannelMetadata name) {
      var metadataUpdated = PropertyChanging2;
      if (metadataUpdated != null)
        metadataUpdated(this, new ChannelChangedEventArgs(this, name));
    }
  
    /// <summary>
    /// Compares current object with another of same type
    /// </summary>
    /// <param name="other">An object to compare with this object</param>
    public int CompareTo(ChannelTag other) {
      // Compares by Name only, using string.CompareTo, which is culture-sensitive; a null Name on
      // this tag or a null other throws.
      return Name.CompareTo(other.Name);
    }
  
    /// <summary>
    /// Hash function
    /// </summary>
    /// <returns>A hash code for the current System.Object.</returns>
    public override int GetHashCode() {
      // Uses Name alone, which keeps equal tags with equal hashes because Equals requires matching
      // Names; a null Name hashes to 0.
      return Name == null ? 0 : Name.GetHashCode();
    }
    /// <summary>
    /// Determines already exists current object.
    /// </summary>
    /// <param name="other">An object to compare with this object</param>
    /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
    public bool Equals(ChannelTag other) {
      // Same reference short-circuits before any Name or TagComparer work, and a null other is
      // never equal.
      if (object.ReferenceEquals(this, other)) return true; 
      if (other == null) return false;
      if (Name != other.Name) return false;
      // Names matching is necessary but not sufficient; the remaining decision is TagComparer's.
      return TagComparer.EqualObjects(this, other);
    }
    public override bool Equals(object obj) {
      var obj2 = obj as ChannelTag;
      // Any object that is not a ChannelTag, including null, is unequal.
      return obj2 != null && Equals(obj2);
    }
    public override string ToString() {
      return Name;
    }
    public virtual bool MatchesTag(ChannelTag o) {
      // Defaults to plain equality; being virtual, a derived tag type can match more loosely.
      return Equals(o);
    }
    /// <summary>
    /// Returns true only when one tag's LeftToRightData is resource string 2840 and the other's is
    /// 2862, and every other entry matches. Example: LeftFront and RightFront hold 2840 and 2862
    /// and share FrontToBackData 2900, so the result is true; Left and Right hold nothing else, two
    /// empty sets, so also true; Left against LeftFront is false.
    /// </summary>
    public static bool HasSameLeftRightMetadata(ChannelTag channelA, ChannelTag channelB) {
      if (channelA == null || channelB == null) {
        return false;
      } 
      var metadataA = channelA.GetMetadataValue(ChannelMetadata.LeftToRightData);
      var metadataB = channelB.GetMetadataValue(ChannelMetadata.LeftToRightData);
      if (metadataA == null || metadataB == null) {
        return false;
      } 
      if ((metadataA.Name == ResourceStrings.GetString(2840) && metadataB.Name == ResourceStrings.GetString(2862)) || (metadataA.Name == ResourceStrings.GetString(2862) && metadataB.Name == ResourceStrings.GetString(2840))) {
        // LeftToRightData is left out so only the remaining entries are compared; the sets compare
        // key and value together through KeyValuePair's default equality, so order does not
        // matter.
        var this_ = (from x in channelA._metadataValues where x.Key != ChannelMetadata.LeftToRightData select x);
        var other_ = (from x in channelB._metadataValues where x.Key != ChannelMetadata.LeftToRightData select x);
        HashSet<KeyValuePair<ChannelMetadata, ChannelMetadata.MetadataValue>> setA = new HashSet<KeyValuePair<ChannelMetadata, ChannelMetadata.MetadataValue>>(this_);
        HashSet<KeyValuePair<ChannelMetadata, ChannelMetadata.MetadataValue>> setB = new HashSet<KeyValuePair<ChannelMetadata, ChannelMetadata.MetadataValue>>(other_);
        return setA.SetEquals(setB);
      }
      // Any other combination, including both tags holding the same LeftToRightData value, gives
      // false.
      return false;
    }
    /// <summary>
    /// Left channel
    /// </summary>
    [NamedValue("Left")]
    public static ChannelTag Left { get; private set; }
  
    /// <summary>
    /// Right channel
    /// </summary>
    [NamedValue("Right")]
    public static ChannelTag Right { get; private set; }
  
    /// <summary>
    /// Left front channel
    /// </summary>
    [NamedValue("LeftFront")]
    public static ChannelTag LeftFront { get; private set; }
  
    /// <summary>
    /// Right front channel
    /// </summary>
    [NamedValue("RightFront")]
    public static ChannelTag RightFront { get; private set; }
  
    /// <summary>
    /// Center channel
    /// </summary>
    [NamedValue("Center")]
    public static ChannelTag Center { get; private set; }
  
    /// <summary>
    /// Sub channel
    /// </summary>
    [NamedValue("Sub")]
    public static ChannelTag Sub { get; private set; }
  
    /// <summary>
    /// Left surround channel
    /// </summary>
    [NamedValue("LeftSurround")]
    public static ChannelTag LeftSurround { get; private set; }
  
    /// <summary>
    /// Right surround channel
    /// </summary>
    [NamedValue("RightSurround")]
    public static ChannelTag RightSurround { get; private set; }
  
    /// <summary>
    /// Left back channel
    /// </summary>
    [NamedValue("LeftBack")]
    public static ChannelTag LeftBack { get; private set; }
  
    /// <summary>
    /// Right back channel
    /// </summary>
    [NamedValue("RightBack")]
    public static ChannelTag RightBack { get; private set; }
  
    /// <summary>
    /// Left wide channel
    /// </summary>
    [NamedValue("LeftWide")]
    public static ChannelTag LeftWide { get; private set; }
  
    /// <summary>
    /// Right wide channel
    /// </summary>
    [NamedValue("RightWide")]
    public static ChannelTag RightWide { get; private set; }
  
    /// <summary>
    /// Left height channel
    /// </summary>
    [NamedValue("LeftHeight")]
    public static ChannelTag LeftHeight { get; private set; }
  
    /// <summary>
    /// Right height channel
    /// </summary>
    [NamedValue("RightHeight")]
    public static ChannelTag RightHeight { get; private set; }
  
    /// <summary>
    /// Left side height channel
    /// </summary>
    [NamedValue("LeftSideHeight")]
    public static ChannelTag LeftSideHeight { get; private set; }
  
    /// <summary>
    /// Right side height channel
    /// </summary>
    [NamedValue("RightSideHeight")]
    public static ChannelTag RightSideHeight { get; private set; }
  
    /// <summary>
    /// Left rear height channel
    /// </summary>
    [NamedValue("LeftRearHeight")]
    public static ChannelTag LeftRearHeight { get; private set; }
  
    /// <summary>
    /// Right rear height channel
    /// </summary>
    [NamedValue("RightRearHeight")]
    public static ChannelTag RightRearHeight { get; private set; }

    /// <summary>
    /// Sub left channel
    /// </summary>
    [NamedValue("SubLeft")]
    public static ChannelTag SubLeft { get; private set; }

    /// <summary>
    /// Sub right channel
    /// </summary>
    [NamedValue("SubRight")]
    public static ChannelTag SubRight { get; private set; }

    /// <summary>
    /// Main microphone channel
    /// </summary>
    [NamedValue("MainMic")]
    public static ChannelTag MainMic { get; private set; }

    /// <summary>
    /// Defines the collection of the predefined channel tags.
    /// </summary>
    [NamedValue("PredefinedChannelTags")]
    public static ReadOnlyCollection<ChannelTag> PredefinedChannelTags { get; protected set; }

    /// <summary>
    /// A collection of names reserved by predefined channel tags.
    /// </summary>
    [NamedValue("ReservedNames")]
    public static IEnumerable<string> ReservedNames { get; protected set; }

    /// <summary>
    /// Runs after DataContract deserialization has filled the data-member fields, so the restored
    /// metadata can be handed to ChannelManager for validation.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context) {
      ChannelManager.ValidateChannelMetadata(this);
    }

    /// <summary>
    /// Updates the microphone setting for all channels.
    /// </summary>
    [AutoInvoke]
    private static void UpdateAllMics() {
      // Recomputes the derived flag for every tag in the current manager's collection; since
      // _isMicrophone is not serialized, this brings each tag's flag back in line with its
      // metadata.
      foreach (var x in ChannelManager.CurrentInstance.ChannelTagCollection) {
        x.IsMicrophone = x.IsMicrophoneLocation();
      }
    }
  }
}
