using System;
using System.IO;
using System.Windows.Forms;

namespace SoundBdmvEditor {
  /// <summary>
  /// The editor's main window: the clips of a sound.bdmv in a list, and the file or the selected
  /// clip in a property grid. Each menu handler asks for a path and calls one method that takes it.
  /// </summary>
  public class Form1 : Form {
    /// <summary>
    /// The clip count is written as one byte.
    /// </summary>
    public const int MaxClips = 255;

    /// <summary>
    /// ShowDocument gives every shown document a SoundIndexes, and the clip methods then use it
    /// without a null check.
    /// </summary>
    SoundBdmv document = new SoundBdmv();
    /// <summary>
    /// Null means untitled, and Save then asks for a path as Save As does.
    /// </summary>
    string fileName;
    readonly ListView clipList = new ListView();
    readonly PropertyGrid propertyGrid = new PropertyGrid();
    const string FileFilter = "sound.bdmv|*.bdmv|All files|*.*";
    const string XmlFilter = "XML files|*.xml|All files|*.*";
    const string WavFilter = "WAV files|*.wav|All files|*.*";

    public Form1() {
      Text = "Sound.bdmv Editor";
      ClientSize = new System.Drawing.Size(760, 480);

      var menu = new MenuStrip();
      var file = new ToolStripMenuItem("&File");
      file.DropDownItems.Add("&New", null, (s, e) => NewDocument());
      file.DropDownItems.Add("&Open sound.bdmv...", null, (s, e) => AskPath(new OpenFileDialog { Filter = FileFilter }, OpenFile));
      file.DropDownItems.Add("&Save", null, (s, e) => {
        if (fileName == null)
          AskPath(new SaveFileDialog { Filter = FileFilter, FileName = "sound.bdmv" }, SaveFile);
        else
          Try(() => SaveFile(fileName));
      });
      file.DropDownItems.Add("Save &As...", null, (s, e) => AskPath(new SaveFileDialog { Filter = FileFilter, FileName = "sound.bdmv" }, SaveFile));
      file.DropDownItems.Add(new ToolStripSeparator());
      file.DropDownItems.Add("&Import XML...", null, (s, e) => AskPath(new OpenFileDialog { Filter = XmlFilter }, ImportXml));
      file.DropDownItems.Add("&Export XML...", null, (s, e) => AskPath(new SaveFileDialog { Filter = XmlFilter }, ExportXml));
      file.DropDownItems.Add(new ToolStripSeparator());
      file.DropDownItems.Add("E&xit", null, (s, e) => Close());
      var clip = new ToolStripMenuItem("&Clip");
      clip.DropDownItems.Add("&Add WAV...", null, (s, e) => AskPath(new OpenFileDialog { Filter = WavFilter }, AddWav));
      clip.DropDownItems.Add("&Insert WAV before selected...", null, (s, e) => AskPath(new OpenFileDialog { Filter = WavFilter }, InsertWav));
      // Delete needs no path, so it skips AskPath and is wrapped in Try directly.
      clip.DropDownItems.Add("&Delete", null, (s, e) => Try(DeleteClip));
      clip.DropDownItems.Add("&Extract to WAV...", null, (s, e) => AskPath(new SaveFileDialog { Filter = WavFilter }, ExtractWav));
      menu.Items.Add(file);
      menu.Items.Add(clip);

      clipList.View = View.Details;
      clipList.FullRowSelect = true;
      clipList.HideSelection = false;
      clipList.MultiSelect = false;
      clipList.Dock = DockStyle.Left;
      clipList.Width = 440;
      // The column order must match the cells RefreshClips adds for each clip.
      foreach (var column in new[] { "#", "Channels", "Sampling", "Bits", "Size", "Duration" })
        clipList.Columns.Add(column, column == "#" ? 30 : 80);
      clipList.SelectedIndexChanged += (s, e) => ShowSelection();

      propertyGrid.Dock = DockStyle.Fill;
      propertyGrid.PropertySort = PropertySort.NoSort;
      // Editing a clip in the grid rebuilds the list so its columns show the new values.
      propertyGrid.PropertyValueChanged += (s, e) => RefreshClips();

      // Docked controls are laid out in reverse order of adding. The menu takes the top, the list
      // the left edge, the splitter sits beside it, and the grid fills the rest.
      Controls.Add(propertyGrid);
      Controls.Add(new Splitter { Dock = DockStyle.Left });
      Controls.Add(clipList);
      Controls.Add(menu);
      MainMenuStrip = menu;
      ShowDocument(document, null);
    }

    public SoundBdmv Document { get { return document; } }

    public ListView ClipList { get { return clipList; } }

    public PropertyGrid PropertyGrid { get { return propertyGrid; } }

    public void NewDocument() {
      ShowDocument(new SoundBdmv(), null);
    }

    /// <summary>
    /// A file that fails to load throws before the window's document is replaced.
    /// </summary>
    public void OpenFile(string path) {
      ShowDocument(SoundBdmv.Demux(path), path);
    }

    public void SaveFile(string path) {
      document.MuxToFile(path);
      // The name changes only after the file is written, so a failed save keeps the old name and
      // title.
      fileName = path;
      UpdateTitle();
    }

    public void ImportXml(string path) {
      var imported = SoundBdmv.LoadFromXML(path);
      // The count is checked before the document is replaced. A file without SoundIndexes passes
      // and gets an empty one in ShowDocument.
      if (imported.SoundIndexes != null)
        CheckClipCount(imported.SoundIndexes.Sound_entries.Length);
      ShowDocument(imported, null);
    }

    public void ExportXml(string path) {
      document.SaveToXML(path);
    }

    public void AddWav(string path) {
      AddWav(path, -1);
    }

    /// <summary>
    /// Inserts before the selected clip; with no selection the clip is appended.
    /// </summary>
    public void InsertWav(string path) {
      AddWav(path, SelectedIndex);
    }

    public void DeleteClip() {
      int index = SelectedIndex;
      if (index < 0)
        return;
      document.SoundIndexes.DeleteEntry(index);
      RefreshClips();
    }

    public void ExtractWav(string path) {
      if (SelectedIndex >= 0)
        File.WriteAllBytes(path, document.SoundIndexes.Sound_entries[SelectedIndex].GetDataAsWave());
    }

    int SelectedIndex {
      // MultiSelect is off, so there is at most one selected index.
      get { return clipList.SelectedIndices.Count > 0 ? clipList.SelectedIndices[0] : -1; }
    }

    void AddWav(string path, int index) {
      // The limit is checked before the WAV is read, so a full document throws without opening the
      // file.
      CheckClipCount(document.SoundIndexes.Sound_entries.Length + 1);
      bool stereo;
      byte[] data = WavReader.GetWavData(path, out stereo);
      document.SoundIndexes.InsertEntry(data, stereo, index);
      RefreshClips();
      // Index -1 appended the clip at the end, so the last item is selected; otherwise the new
      // clip sits at index.
      clipList.Items[index < 0 ? clipList.Items.Count - 1 : index].Selected = true;
    }

    static void CheckClipCount(int count) {
      if (count > MaxClips)
        throw new InvalidOperationException("A sound.bdmv holds at most " + MaxClips + " clips.");
    }

    /// <summary>
    /// A newly shown document starts with no clip selected.
    /// </summary>
    void ShowDocument(SoundBdmv soundBdmv, string path) {
      if (soundBdmv.SoundIndexes == null)
        soundBdmv.SoundIndexes = new SoundIndex();
      document = soundBdmv;
      fileName = path;
      // Clearing first leaves no selection, so RefreshClips does not carry a clip index over from
      // the previous document.
      clipList.Items.Clear();
      RefreshClips();
      UpdateTitle();
    }

    /// <summary>
    /// The selected clip stays selected while it exists.
    /// </summary>
    void RefreshClips() {
      int selected = SelectedIndex;
      clipList.BeginUpdate();
      clipList.Items.Clear();
      var entries = document.SoundIndexes.Sound_entries;
      for (int i = 0; i < entries.Length; i++) {
        var entry = entries[i];
        clipList.Items.Add(new ListViewItem(new[] {
          i.ToString(),
          Describe(entry.channel_configuration),
          Describe(entry.sampling_frequency),
          Describe(entry.bits_per_sample),
          entry.sound_data.Length.ToString(),
          entry.GetDuration().ToString()
        }));
      }
      // After deleting the last clip, the old index is out of range and nothing stays selected.
      if (selected >= 0 && selected < entries.Length)
        clipList.Items[selected].Selected = true;
      clipList.EndUpdate();
      ShowSelection();
    }

    static string Describe(Enum value) {
      return new EnumTypeConverter(value.GetType()).ConvertToString(value);
    }

    void ShowSelection() {
      object selected = SelectedIndex >= 0 ? (object)document.SoundIndexes.Sound_entries[SelectedIndex] : document;
      // Assigning the same object again is skipped, and Refresh redraws its changed values
      // instead.
      if (propertyGrid.SelectedObject != selected)
        propertyGrid.SelectedObject = selected;
      else
        propertyGrid.Refresh();
    }

    void UpdateTitle() {
      Text = "Sound.bdmv Editor - " + (fileName ?? "untitled");
    }

    void AskPath(FileDialog dialog, Action<string> action) {
      using (dialog) {
        // Only OK runs the action, and a cancelled dialog does nothing. The dialog is disposed in
        // either case.
        if (dialog.ShowDialog(this) == DialogResult.OK)
          Try(() => action(dialog.FileName));
      }
    }

    /// <summary>
    /// Shows what the model throws; the document stays as it was before the call.
    /// </summary>
    void Try(Action action) {
      try {
        action();
      } catch (Exception ex) {
        // Every exception is caught and shown by its message only.
        MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }
}
