/*
 * Models one page of an interactive composition and exposes it to a tree-based editor and a
 * property grid. Demux fills the page from a bit stream: its header, the UOP table, the in and out
 * effects, and then an array of BOGs whose count is 8 bits wide. The tree methods treat the page's
 * children as three fixed nodes (in effects, out effects, UOP) followed by one node per BOG, so a
 * BOG's tree position is always its array index plus 3. Copy and paste go through one static
 * XmlSerializer using UTF-16 text, and the background bitmap is kept in a collector owned by the
 * IG two tree levels above the page.
 */
using System;
using Dorvirel.ObjectEditorAttributes;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace QuareDex
{
	[TypeConverter(typeof(PropertySorter))]
	public class Page : FilterablePropertyBase, ITreeNode
	{
		/// <summary>
		/// Shared by CopyText, CanPaste and PasteNew, so all three use one serializer for the Page
		/// type.
		/// </summary>
		static XmlSerializer serializer=new XmlSerializer(typeof(Page));
		#region XML Parameters
		byte id;
		byte versionNumber;
		UOPTable uop;
		PageEffects inEffects;
		PageEffects outEffects;
		byte animationFrameRateCode;
		ushort defaultSelectedButtonIdRef,defaultActivatedButtonIdRef;
		byte paletteIdRef;
		BOG[] bogs;
		Guid guidValue;
		#endregion

		#region Tree
		[Browsable(false)]
		public TreeNodeClass[] ChildNodes {
			get {
				// Example: with two BOGs the array has 5 slots and the BOGs land at rv[3] and
				// rv[4]. A null BOGs array yields just the three fixed nodes.
				TreeNodeClass[] rv = new TreeNodeClass[3+(BOGs==null? 0: BOGs.Length)];
				rv[0] = new TreeNodeClass("In Effects", 1, InEffects, InEffects);
				rv[1] = new TreeNodeClass("Out Effects", 1, OutEffects, OutEffects);
				rv[2] = new TreeNodeClass("User Interface Of Page", 5, UOP, null);
				if(BOGs==null)
					return rv;
				for(int i=0; i<BOGs.Length; i++)
					rv[i+3] = new TreeNodeClass(BOGs[i].Caption, 3, BOGs[i], BOGs[i]);
				return rv;
			}
		}

		public AddItem[] AddList()
		{
			AddItem[] rv = new AddItem[1];
			rv[0] = new AddItem("Add BOG", 3);
			return rv;
		}
		/// <summary>
		/// Index 0 is the only entry AddList offers; any other index returns -1. The 255 cap
		/// matches the 8-bit BOG count read in Demux. The new caption number starts at 1 and is
		/// adjusted by TestNextId against every existing caption. The return value is the new BOG's
		/// tree position, so going from 2 to 3 BOGs returns 2+3 = 5.
		/// </summary>
		public override int Add(int index)
		{
			int addcount=0;
			if(index == 0)
			{
				if(BOGs.Length >=255)
					throw new Exception("Reached 255 limit on number of effect_button_objects!");
				System.Array.Resize(ref bogs, BOGs.Length +1);
				BOGs[BOGs.Length-1] = new BOG();
				addcount = 1;
			}
			else
				return -1;
			for(int i=0; i<BOGs.Length-1; i++)
			{
				TestNextId(BOGs[i].Caption, "Effect #", ref addcount);
			}
			BOGs[BOGs.Length-1].Caption = "Effect "+addcount.ToString();
			return BOGs.Length-1 +3;
		}

		public override int Insert(TreeNode node, int index)
		{
			if(node.Tag == null || !(node.Tag is BOG))
				return -1;
			// Converts the tree position to an array index. An index equal to BOGs.Length is
			// allowed and appends the BOG at the end.
			index -=3;	// index-3;
			if(index<0 || index > BOGs.Length)
				return -1;
			if(BOGs.Length >=255)
				throw new Exception("Reached 255 limit on number of effect_button_objects!");
			// Sequence 1
			System.Array.Resize<BOG>(ref bogs, BOGs.Length +1);
			// Sequence 2
			for(int i=BOGs.Length-1; i>index; i--)
			{
				// Shifts the entries above the insert point up by one, working from the end down
				// so that none is overwritten before it moves. Example: tree index 4 with two BOGs
				// gives array index 1; after resizing to 3, bogs[2]=bogs[1], then bogs[1] takes
				// the new BOG and 4 is returned.
				BOGs[i] = BOGs[i-1];
			}
			// Sequence 3
			BOGs[index] = (BOG)node.Tag;
			// Sequence 4
			treeNode.Nodes.Insert(index+3, node);
			return index+3;
		}

		[Browsable(false)]
		public bool CanDelete
		{ get { return true; } }

		/// <summary>
		/// Closes the gap left by child by shifting the later BOGs down, then shrinks the array by
		/// one. It returns false when child is not one of this page's BOGs, and it changes only the
		/// array, not the tree nodes.
		/// </summary>
		public bool Delete(object child)
		{
			int id=System.Array.IndexOf(BOGs, child);
			if(id<0)
				return false;
			for(int i=id+1; i<BOGs.Length; i++)
				BOGs[i-1]=BOGs[i];
			System.Array.Resize<BOG>(ref bogs, BOGs.Length-1);
			return true;
		}

		[Browsable(false)]
		public bool CanCopy
		{
			get { return true ;}
		}

		public string CopyText()
		{
			XmlWriterSettings setting = new XmlWriterSettings ();
			setting.Indent			= true;
			setting.IndentChars		= "  ";
			setting.Encoding		= new System.Text.UnicodeEncoding ();

			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			XmlWriter xmlWriter = XmlWriter.Create(builder, setting);
			XmlSerializerNamespaces nameSpaces = new XmlSerializerNamespaces();
			// Mapping an empty prefix to an empty namespace keeps the serializer from adding its
			// default xsi and xsd namespace declarations to the root element.
			nameSpaces.Add(string.Empty, string.Empty);
			serializer.Serialize(xmlWriter, this, nameSpaces);
			// Closing flushes the writer; without it the builder may still lack the end of the
			// document.
			xmlWriter.Close();
			return builder.ToString();
		}

		public bool CanPaste(string text)
		{
			// The text is turned into UTF-16 bytes, the encoding CopyText sets. Prohibit makes any
			// DTD throw, and the catch turns that into false.
			XmlTextReader xmlReader = new XmlTextReader(new MemoryStream(System.Text.Encoding.Unicode.GetBytes(text)));
			xmlReader.DtdProcessing = DtdProcessing.Prohibit;
			try {
				// CanDeserialize only checks whether the root element is one the Page serializer
				// can read; it does not validate the full document.
				return serializer.CanDeserialize(xmlReader);
			}
			catch {
				return false;
			}
		}

		/// <summary>
		/// Pastes a BOG, not a page. The XML is checked with the first existing BOG's CanPaste, so
		/// a page with no BOGs always returns -1. The copy gets a " (N)" caption suffix, where N
		/// starts at 2 and is raised by TestNextPasteId against captions that begin with the copy's
		/// caption plus a space. The return value is the new BOG's tree position.
		/// </summary>
		public int Paste(string xml)
		{
			int pasteCount=0;
			if(BOGs.Length >0 && BOGs[0].CanPaste(xml))
			{
				System.Array.Resize(ref bogs, BOGs.Length+1);
				BOGs[BOGs.Length-1] = BOG.PasteNew(xml);
				pasteCount = 2;
				for(int i=0; i<BOGs.Length-1; i++)
				{
					TestNextPasteId(BOGs[i].Caption, BOGs[BOGs.Length-1].Caption+" ", ref pasteCount);
				}
				BOGs[BOGs.Length-1].Caption =
					BOGs[BOGs.Length-1].Caption+" ("+pasteCount.ToString()+")";
				return BOGs.Length-1 +3;
			}
			return -1;
		}

		public static Page PasteNew(string xml)
		{
			XmlTextReader xmlReader	= new XmlTextReader(new MemoryStream(
				System.Text.Encoding.Unicode.GetBytes(xml)));
			xmlReader.DtdProcessing = DtdProcessing.Prohibit;
			try {
				Page page = (Page)serializer.Deserialize(xmlReader);
				// Gives the pasted page its own guid instead of the one carried in the copied XML.
				// Any deserialization failure yields null.
				page.guid = System.Guid.NewGuid();
				return page;
			}
			catch {
				return null;
			}
		}

		/// <summary>
		/// Names the "id" field behind Page_id with a maximum of 0xFF, so the next-id search stays
		/// within a byte.
		/// </summary>
		protected override bool ParametersForNextId(out byte Level, out string PropertyName, out long MaxValue, out string[] SetTooPropertyNames)
		{
			Level=0;
			PropertyName="id";
			MaxValue=0xFFL;
			SetTooPropertyNames=null;
			return true;
		}
		#endregion
		#region XML Properties Accessors
		/// <summary>
		/// Page Id
		/// </summary>
		[PropertyOrder(10)]
		[XmlAttribute]
		[DisplayName("ID")]
		public byte Page_id {
			get { return id; }
			set { id = (byte)value; }
		}

		/// <summary>
		/// Page version number
		/// </summary>
		[XmlAttribute]
		[DisplayName("Version Number")]
		[PropertyOrder(20)]
		public byte Page_version_number {
			get { return versionNumber; }
			set { versionNumber = (byte)value; }
		}

		/// <summary>
		/// UI_MODEL_OF_PAGE
		/// </summary>
		[Browsable(false)]
		[PropertyOrder(30)]
		public UOPTable UOP { 
			get { return uop; }
			set { uop = value; }
		}

		/// <summary>
		/// In_effects
		/// </summary>
		[PropertyOrder(40)]
		[Browsable(false)]
		public PageEffects InEffects { 
			get { return inEffects; }
			set { inEffects = value; }
		}

		/// <summary>
		/// Out_effects
		/// </summary>
		[PropertyOrder(50)]
		[Browsable(false)]
		public PageEffects OutEffects { 
			get { return outEffects; }
			set { outEffects = value; }
		}

		/// <summary>
		/// Animation frame rate code
		/// </summary>
		[PropertyOrder(60)]
		[DisplayName("Animation Frame Rate Code")]
		public byte Animation_frame_rate_code { 
			get { return animationFrameRateCode; }
			set { animationFrameRateCode = (byte)value; }
		}

		/// <summary>
		/// Default selected button id reference
		/// </summary>
		[PropertyOrder(70)]
		[DisplayName("Default Selected Button Id Ref")]
		[Editor(typeof(ButtonEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ButtonTypeConverter))]
		public ushort Default_selected_button_id_ref { 
		get { return defaultSelectedButtonIdRef; }
		set { defaultSelectedButtonIdRef = (ushort)value; }
		}

		/// <summary>
		/// Default activated button id reference
		/// </summary>
		[PropertyOrder(80)]
		[DisplayName("Default Activated Button Id Ref")]
		[Editor(typeof(ButtonEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ButtonTypeConverter))]
		public ushort Default_activated_button_id_ref { 
		get { return defaultActivatedButtonIdRef; }
		set { defaultActivatedButtonIdRef = (ushort)value; }
		}

		/// <summary>
		/// Default Palette Id for this page
		/// </summary>
		[PropertyOrder(90)]
		[DisplayName("Palette Id Ref")]
		[Editor(typeof(PaletteEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(PaletteTypeConverter))]
		public byte Palette_id_ref { 
			get { return paletteIdRef; }
			set { paletteIdRef = (byte)value; }
		}

		/// <summary>
		/// BOG list
		/// </summary>
		[PropertyOrder(100)]
		[Browsable(false)]
		public BOG[] BOGs {
			get { return bogs; }
			set { bogs = value; }
		}

		/// <summary>
		/// 0xFFFF counts as a valid reference, matching the constructor's default for both button
		/// refs. Any other id must belong to some button in some BOG of this page.
		/// </summary>
		public bool IsButtonRefCorrect(int buttonID) {
			if(buttonID == 0xFFFF)
				return true;
			if(BOGs == null)
				return false;
			for(int i=0; i<BOGs.Length; i++)
			{
				for(int j=0; j<BOGs[i].Buttons.Length; j++)
					if(BOGs[i].Buttons[j].Button_id == buttonID)
						return true;
			}
			return false;
		}
		#endregion
		OriginalImagesCollector OriginalImages {
			// Depends on the page's tree node being two levels below a node whose Tag is an IG;
			// this throws if the page is not placed in the tree.
			get { return ((IG)treeNode.Parent.Parent.Tag).OriginalImages; }
		}

		/// <summary>
		/// XmlIgnore keeps the bitmap out of the serialized XML, including CopyText output. Reading
		/// or setting it requires the page to sit in the tree as OriginalImages expects.
		/// </summary>
		[DisplayName("Background Image")]
		[TypeConverter(typeof(BackgroundImageTypeConverter))]
		[Editor(typeof(BackgroundImageEditor), typeof(UITypeEditor))]
		[XmlIgnore]
		[PropertyOrder(110)]
		public Bitmap BackgroundBitmap {
			get {
				return OriginalImages.GetBitmap(this);
			}
			set {
				OriginalImages.SetBitmap(this, value);
			}
		}

		[PropertyOrder(120)]
		[XmlAttribute]
		[Browsable(false)]
		public Guid guid {
			get { return guidValue; }
			set { guidValue = (Guid)value; }
		}

		#region Functions
		/// <summary>
		/// Both default button refs start at 0xFFFF, the value IsButtonRefCorrect accepts without a
		/// matching button. bogs starts empty rather than null, so Add, Delete and Paste can read
		/// BOGs.Length.
		/// </summary>
		public Page()
		{
			id = 0x0;
			versionNumber = 0x0;
			uop = new UOPTable();
			inEffects = new PageEffects();
			outEffects = new PageEffects();
			animationFrameRateCode = 0x0;
			defaultSelectedButtonIdRef = 0xFFFF;
			defaultActivatedButtonIdRef = 0xFFFF;
			paletteIdRef = 0x0;
			bogs = new BOG[0];
			guidValue = Guid.NewGuid();
		}

		/// <summary>
		/// Reads in stream order: 8-bit id and version, the UOP table, the in and out effects, an
		/// 8-bit frame rate code, two 16-bit button refs, an 8-bit palette ref and an 8-bit BOG
		/// count. Reordering any read throws off every field after it. The guid set by the
		/// constructor is kept.
		/// </summary>
		public Page Demux(BitReader br)
		{
			{
				Page_id = (byte)br.GetBits(8);
				Page_version_number = (byte)br.GetBits(8);
				UOP = new UOPTable();
				UOP.Demux(br);
				InEffects = new PageEffects().Demux(br);
				OutEffects = new PageEffects().Demux(br);
				Animation_frame_rate_code = (byte)br.GetBits(8);
				Default_selected_button_id_ref = (ushort)br.GetBits(16);
				Default_activated_button_id_ref = (ushort)br.GetBits(16);
				Palette_id_ref = (byte)br.GetBits(8);
			}
			byte bogCount;

			{
				bogCount = (byte)br.GetBits(8);
				Array.Resize(ref bogs, (int)bogCount);
				for(int i=0; i < bogCount; i++)
				{
					BOGs[i] = new BOG().Demux(br);
					// Captions are 1-based, for example "DVB Button 1" for the first BOG.
					BOGs[i].Caption="DVB Button "+(i+1).ToString();
				}
			}
			return this;
		}
		#endregion
	}
}
