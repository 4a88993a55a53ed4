/*
 * Keeps the ordered array of sound entries and inserts or deletes entries by index. Each change
 * reallocates the array to its new length and shifts the entries that follow.
 */
using System;
using System.ComponentModel;
using Dorvirel.ObjectEditorAttributes;

namespace SoundBdmvEditor {
  [TypeConverter(typeof(PropertySorter))]
  public class SoundIndex : FilterablePropertyBase {
    public SoundIndex() {
    }

    Sound_entry[] _Sound_entries = new Sound_entry[0];
    [PropertyOrder(10), TypeConverter(typeof(ArrayTypeConverter))]
    public Sound_entry[] Sound_entries {
      get { return _Sound_entries; }
      set { _Sound_entries = value; }
    }

    /// <summary>
    /// The array is resized first, so the old last index is Length − 2. An index of −1, or one at
    /// or past the old length, appends. Any other index shifts later entries right. Example: old
    /// length 3, index 1 moves slot 2 to 3 and slot 1 to 2, then the new entry goes into slot 1.
    /// Stereo maps to cct3, mono to cct1.
    /// </summary>
    public void InsertEntry(byte[] data, bool stereo, int index) {
      var entry = new Sound_entry {
        channel_configuration = (stereo ? Sound_entry.ChannelConfigurationType.cct3 : Sound_entry.ChannelConfigurationType.cct1),
        sound_data = data
      };

      Array.Resize<Sound_entry>(ref _Sound_entries, _Sound_entries.Length + 1);
      if (index == -1 || index >= _Sound_entries.Length - 1) {
        _Sound_entries[_Sound_entries.Length - 1] = entry;
      } else {
        for (int i = _Sound_entries.Length - 1; i > index; i--)
          _Sound_entries[i] = _Sound_entries[i - 1];
        _Sound_entries[index] = entry;
      }
    }

    /// <summary>
    /// Shifts the entries after index one slot left, then drops the last slot, which is now a
    /// duplicate.
    /// </summary>
    public void DeleteEntry(int index) {
      for (int i = index; i < _Sound_entries.Length - 1; i++)
        _Sound_entries[i] = _Sound_entries[i + 1];
      Array.Resize<Sound_entry>(ref _Sound_entries, _Sound_entries.Length - 1);
    }

  }
}
