/*
 * Represents an interactive composition segment as an editable tree node whose children are the
 * pages in InterData. Pages can be added, inserted, deleted and pasted, and each page receives a
 * generated caption. Copy and paste work on the whole IGDisplaySet that owns the segment, through
 * one shared XML serializer. The drop-frame and non-drop-frame PTS values update each other
 * through Change events. The background bitmap is kept in the parent IG's OriginalImages. Two
 * converters parse typed PTS strings using the segment's video frame rate.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Dorvirel.ObjectEditorAttributes;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Globalization;

namespace QuareDex
{
    [LicenseProvider(typeof(Provider))]
    [TypeConverter(typeof(PropertySorter))]
	public class InteractiveSegment : FilterablePropertyBase, ITreeNode
	{
		/// <summary>
		/// Serializes IGDisplaySet rather than this class, so clipboard text is always a full
		/// display set; it is shared by CopyText, CanPaste and PasteNew.
		/// </summary>
		private static XmlSerializer xmlSerializer = new XmlSerializer(typeof(IGDisplaySet));

		private VideoDescriptor video;
		private CompositionDescriptor composition;
		private InteractiveComposition intData;
		private TimeWithFrames pts_df;
		private TimeWithFrames pts_ndf;
		private Guid objectid;

		// @cond undocumented
		[Browsable(false)]
		public TreeNodeClass[] ChildNodes
		{
			get
			{
				// Yields null rather than an empty array when there are no pages.
				TreeNodeClass[] new_childs = null;
				if (InterData.Pages != null)
					if (InterData.Pages.Length > 0)
					{
						new_childs = new TreeNodeClass[InterData.Pages.Length];
						for (int i = 0; i < InterData.Pages.Length; i++)
							new_childs[i] = new TreeNodeClass(InterData.Pages[i].Caption, 2, InterData.Pages[i] as FilterablePropertyBase, InterData.Pages[i] as ITreeNode);
					}
				return new_childs;
			}
		}

		public AddItem[] AddList()
		{
			AddItem[] add_list = new AddItem[1];
			add_list[0] = new AddItem("Page", 2);
			return add_list;
		}

		public override int Add(int index)
		{
			// AddList offers one entry, so only index 0 is accepted; any other index returns -1.
			if (index != 0)
				return -1;
			// Caps the page count at 255; adding a 256th page throws.
			if (intData.Pages.Length >= 255)
				throw new Exception("Too many pages");
			System.Array.Resize<Page>(ref intData.pages, intData.Pages.Length + 1);
			intData.Pages[intData.Pages.Length - 1] = new Page();
			// Starts at 1 and is passed by reference to TestNextId with every existing caption, so
			// the new caption is "Page" plus whatever value is left afterwards.
			int next_id = 1;
            for (int i = 0; i < (intData.Pages.Length - 1); i++)
			{
				TestNextId(intData.Pages[i].Caption, "Page", ref next_id);
            }
			intData.Pages[intData.Pages.Length - 1].Caption 
				= "Page" + next_id.ToString();
			return intData.Pages.Length - 1;
		}

		public override int Insert(TreeNode node, int index)
		{
			if ((node.Tag == null) || !(node.Tag is Page))
				return -1;
			// An index equal to the current length is allowed and appends the page at the end.
			if ((index < 0) || (index > intData.Pages.Length))
				return -1;
			if (intData.Pages.Length >= 255)
				throw new Exception("Too many pages");
			System.Array.Resize<Page>(ref intData.pages, intData.Pages.Length + 1);
			// Shifts from the end down to index so that no page is overwritten before it is moved;
			// for example, with 3 pages and index 1, slot 3 takes slot 2, then slot 2 takes slot
			// 1.
			for (int i = intData.Pages.Length - 1; i > index; i--)
				intData.Pages[i] = intData.Pages[i - 1];
			intData.Pages[index] = (Page)node.Tag;
			// Inserts into the visible tree at the same index so tree order matches the pages
			// array.
			treeNode.Nodes.Insert(index, node);
			return index;
		}

		[Browsable(false)]
		public bool CanDelete
		{
			get { return true; }
		}

		public Boolean Delete(Object child)
		{
			// Returns false when child is not one of the pages; otherwise later pages shift left
			// and the last slot is dropped.
			int i = System.Array.IndexOf<Object>(InterData.Pages, child);
			if (i > -1)
			{
				for (int j = i + 1; j < InterData.Pages.Length; j++)
					InterData.Pages[j - 1] = InterData.Pages[j];
				System.Array.Resize<Page>(ref InterData.pages, InterData.Pages.Length - 1);
				return true;
			}
			return false;
		}

		[Browsable(false)]
		public bool CanCopy
		{
			get { return true; }
		}

		public string CopyText()
		{
			IGDisplaySet ds = null;
			// The parent tree node must carry the IG; copying exports the whole display set that
			// owns this segment, not just the segment.
			IGDisplaySet[] dsets = ((IG)treeNode.Parent.Tag).DisplaySets;
			foreach (IGDisplaySet d in dsets)
				if (d.Interactive == this)
				{
					ds = d;
					break;
				}
			// Returns null when no display set references this instance.
			if (ds == null)
				return null;

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "    ";
			// Declares UTF-16 to match the StringBuilder, which is also what CanPaste and PasteNew
			// assume when reading the text back as Encoding.Unicode bytes.
			settings.Encoding = new UnicodeEncoding();
			StringBuilder sb = new StringBuilder();
			XmlWriter xw = XmlWriter.Create(sb, settings);
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			// The empty prefix mapping keeps xsi/xsd namespace declarations out of the output.
			ns.Add("", "");
			xmlSerializer.Serialize(xw, ds, ns);
			// Closing flushes the writer; without it the StringBuilder could be incomplete.
			xw.Close();
			return sb.ToString();
		}

		public bool CanPaste(string text)
		{
			XmlTextReader reader = new XmlTextReader(
				new MemoryStream(Encoding.Unicode.GetBytes(text)));
			reader.DtdProcessing = DtdProcessing.Prohibit;
			try
			{
				// Malformed XML that throws while checking the root element is caught below and
				// reported as false.
				return xmlSerializer.CanDeserialize(reader);
			}
			catch 
			{ 
			}
			return false;
		}

		public int Paste(string xml)
		{
			// Checks the text through the first page's CanPaste, so pasting needs at least one
			// existing page; otherwise it returns -1.
			if ((intData.Pages.Length > 0) && intData.Pages[0].CanPaste(xml))
			{
				System.Array.Resize<Page>(ref intData.pages, intData.Pages.Length + 1);
				intData.Pages[intData.Pages.Length - 1] = Page.PasteNew(xml);
				// Starts at 2 and goes through TestNextPasteId against the pasted caption plus
				// "_Copy". If a pasted page captioned "Page1" keeps next_id at 2, it becomes
				// "Page1_Copy2(Copy)".
				int next_id = 2;
                for (int i = 0; i < (intData.Pages.Length - 1); i++)
				{
					TestNextPasteId(intData.Pages[i].Caption, 
						intData.Pages[intData.Pages.Length - 1].Caption
						+ "_Copy", ref next_id);
				}
				intData.Pages[intData.Pages.Length - 1].Caption 
					= intData.Pages[intData.Pages.Length - 1].Caption
					+ "_Copy" + next_id.ToString() + "(Copy)";
				return intData.Pages.Length - 1;
			}
			return -1;
		}

		/// <summary>
		/// Deserializes a whole display set; any failure, including a null result, returns null.
		/// </summary>
		public static IGDisplaySet PasteNew(string xml)
		{
			XmlTextReader reader = new XmlTextReader(
				new MemoryStream(Encoding.Unicode.GetBytes(xml)));
			reader.DtdProcessing = DtdProcessing.Prohibit;

			// Declare an object variable of the type to be deserialized.
			IGDisplaySet i;

			// Use the Deserialize method to restore the object's state 
			// with data from the XML document. 
			try
			{
				i = (IGDisplaySet)xmlSerializer.Deserialize(reader);

				if (i == null)
					return null;
				// Gives the segment, each palette, each object and each page a fresh guid so the
				// copy shares no identity with its source.
				i.Interactive.guid = Guid.NewGuid();
				foreach (PaletteSegment p in i.Palettes)
					p.guid = Guid.NewGuid();
				foreach (ObjectSegment o in i.Objects)
					o.guid = Guid.NewGuid();
				foreach (Page p in i.Interactive.InterData.Pages)
					p.guid = Guid.NewGuid();

				return i;
			}
			catch
			{
				return null;
			}
		}
		// @endcond

		void video_FrameRateChange(object sender, EventArgs e)
		{
			// Only the drop-frame PTS follows frame-rate changes here.
			if (pts_df != null)
				pts_df.FrameRate = Video.FrameRate;
		}

		[PropertyOrder(10)]
		public VideoDescriptor Video
		{
			get
			{
				return video;
			}
			set
			{
				// monitor framrate changes
				value.FrameRateChange += new EventHandler(video_FrameRateChange);
				video = value;
				if (pts_df != null)
					pts_df.FrameRate = Video.FrameRate;
			}
		}

		[PropertyOrder(20)]
		public CompositionDescriptor Composition
		{
			get
			{
				return composition;
			}
			set
			{
				composition = value;
			}
		}

		[PropertyOrder(30)]
		[DisplayName("Interactive Data")]
		public InteractiveComposition InterData
		{
			get
			{
				return intData;
			}
			set
			{
				intData = value;
			}
		}


		private OriginalImagesCollector OriginalImages
		{
			get
			{
				// Requires this node's parent Tag to be the IG.
				IG ig = (IG)treeNode.Parent.Tag; // this is IG node
				return ig.OriginalImages;
			}
		}

		[XmlIgnore]
		[PropertyOrder(60)]
		[TypeConverter(typeof(BackgroundImageTypeConverter))]
		[Editor(typeof(BackgroundImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DisplayName("Background Image")]
		public Bitmap BackgroundBitmap
		{
			get
			{
				// The bitmap is kept in the IG's collector keyed by this segment, not serialized
				// with it, which is why the property is XmlIgnore.
				return OriginalImages.GetBitmap(this);
			}
			set
			{
				OriginalImages.SetBitmap(this, value);
			}
		}

		void pts_df_Change(object sender, EventArgs e)
		{
			pts_df.ConvertDropFrameNonDropFrame(pts_ndf);
		}

		[DisplayName("PTS (Drop Frame)")]
		[PropertyOrder(40)]
		[TypeConverter(typeof(TimeWithFramesConverterDF))]
		public TimeWithFrames PTS_DF
		{
			get
			{
				return pts_df; 
			}
			set
			{
				// Needs Video set first; forces the video's frame rate and drop-frame mode on the
				// incoming value.
				value.FrameRate = Video.FrameRate;
				value.NonDropFrame = false;
				// Subscribing means later edits to this object keep pts_ndf in sync through
				// pts_df_Change.
				value.Change += new EventHandler(pts_df_Change);
				// Requires pts_df to be non-null already; an equal value leaves the stored one and
				// pts_ndf untouched.
				if (!pts_df.Compare(value))
				{
					pts_df = value;
					pts_df.ConvertDropFrameNonDropFrame(pts_ndf);
				}
			}
		}

		void pts_ndf_Change(object sender, EventArgs e)
		{
			pts_ndf.ConvertDropFrameNonDropFrame(pts_df);
            }

		/// <summary>
		/// Only the drop-frame PTS is serialized; this value is derived from it.
		/// </summary>
		[XmlIgnore]
		[PropertyOrder(50)]
		[DisplayName("PTS (Non Drop Frame)")]
		[TypeConverter(typeof(TimeWithFramesConverterNDF))]
		public TimeWithFrames PTS_NDF
		{
			get
			{
				return pts_ndf;
			}
			set
			{
				// Mirror of PTS_DF with NonDropFrame set, converting into pts_df.
				value.FrameRate = Video.FrameRate;
				value.NonDropFrame = true;
				value.Change += new EventHandler(pts_ndf_Change);
				if (!pts_ndf.Compare(value))
				{
					pts_ndf = value;
					pts_ndf.ConvertDropFrameNonDropFrame(pts_df);
				}
			}
		}

		[XmlAttribute]
		[Browsable(false)]
		[PropertyOrder(70)]
		public Guid guid
		{
			get
			{
				return objectid;
			}
			set
			{
				objectid = value;
			}
		}
	}
    [LicenseProvider(typeof(Provider))]
	public class TimeWithFramesConverterNDF : ExpandableObjectConverter
	{
		public TimeWithFramesConverterNDF()
		{
			// Construction fails if license validation fails.
			LicenseManager.Validate(typeof(TimeWithFramesConverterNDF));
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context,
			Type sourceType)
		{
			if (sourceType == typeof(string) ) 
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
		{
			// Only a string with a context whose instance is exactly InteractiveSegment, not a
			// subclass, is parsed with that segment's frame rate; false is passed here and true in
			// the DF converter.
			if ((value.GetType() == typeof(string)) && (context != null))
			{
				String s = ((string)value).Trim();

				if (context.Instance.GetType() == typeof(InteractiveSegment))
				{
					InteractiveSegment w = (InteractiveSegment)context.Instance;
					return new TimeWithFrames(s, w.Video.FrameRate, false);
				}
			}
			// Every other value goes to the base converter, and any failure there becomes a
			// generic "Wrong format"; errors from the TimeWithFrames constructor above are outside
			// this try and propagate unchanged.
			try
			{
				return base.ConvertFrom(context, culture, value);
			}
			catch
			{
				throw new Exception("Wrong format");
			}
		}
	}
    [LicenseProvider(typeof(Provider))]
    public class TimeWithFramesConverterDF : TimeWithFramesConverterNDF
    {
        /// <summary>
        /// Runs after the base constructor, so both license checks apply; CanConvertFrom is
        /// inherited.
        /// </summary>
        public TimeWithFramesConverterDF()
        {
            LicenseManager.Validate(typeof(TimeWithFramesConverterDF));
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            if ((value.GetType() == typeof(string)) && (context != null))
            {
                String s = ((string)value).Trim();

                if (context.Instance.GetType() == typeof(InteractiveSegment))
                {
                    InteractiveSegment w = (InteractiveSegment)context.Instance;
                    return new TimeWithFrames(s, w.Video.FrameRate, true);
                }
            }
            try
            {
                return base.ConvertFrom(context, culture, value);
            }
            catch
            {
                throw new Exception("Wrong format");
            }
        }
    }
}
