/*
 * Holds one display set read from a segment stream: an interactive composition plus arrays of
 * palettes (byte ids) and objects (ushort ids). Demux fills the set, and the add, insert, delete,
 * sort and reorder methods then edit it in place. The add methods pick the next free id. The
 * id-based insert methods renumber a run of neighbours and report old-to-new ids through
 * changedIds, so callers can update references. Object order can be checked against, and rebuilt
 * from, the order in which page 0 of the interactive composition refers to ids. Resizing replaces
 * the array, so an array taken from Palettes or Objects before an add, insert or single delete is
 * stale afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Dorvirel.ObjectEditorAttributes;

namespace QuareDex
{
    [LicenseProvider(typeof(DisplaySetLicenseProvider))]
    [TypeConverter(typeof(PropertySorter))]
    public class IGDisplaySet : FilterablePropertyBase
    {
        public IGDisplaySet()
        {
            // LicenseManager.Validate throws a LicenseException when the provider grants no
            // license, so no instance is built without one.
            LicenseManager.Validate(typeof(DisplaySetLicenseProvider));

            // A non-null segment and empty arrays let Demux write into Interactive and let the
            // other methods read Length without null checks.
            interactive = new InteractiveSegment();
            paletteSegments = new PaletteSegment[0];
            objectSegments = new ObjectSegment[0];
        }

        /// <summary>
        /// Browsable(false) keeps the three collections out of a PropertyGrid view.
        /// </summary>
        [PropertyOrder(10), Browsable(false)]
        public InteractiveSegment Interactive
        {
            get { return interactive; }
            set { interactive = value; }
        }

        [PropertyOrder(20), Browsable(false)]
        public PaletteSegment[] Palettes
        {
            get { return paletteSegments; }
            set { paletteSegments = value; }
        }
        /// <summary>
        /// Sorts in place with the elements' default comparison; ids are not renumbered.
        /// </summary>
        public void SortPalettes()
        {
            Array.Sort(paletteSegments);
        }
        [PropertyOrder(30), Browsable(false)]
        public ObjectSegment[] Objects
        {
            get { return objectSegments; }
            set { objectSegments = value; }
        }
        /// <summary>
        /// Appends the given segments after the existing ones in their given order; ids are not
        /// checked for clashes.
        /// </summary>
        public void AddObjectSegments(ObjectSegment[] value)
        {
            int length = objectSegments.Length;
            Array.Resize(ref objectSegments, objectSegments.Length + value.Length);
            for (int i = 0; i < value.Length; i++)
                objectSegments[length + i] = value[i];
        }
        public void SortObjects()
        {
            Array.Sort(objectSegments);
        }

        private InteractiveSegment interactive;
        private PaletteSegment[]   paletteSegments;
        private ObjectSegment[]    objectSegments;

        /// <summary>
        /// Linear search returning the first palette with that id, or null when none matches; with
        /// duplicate ids the later ones are never found.
        /// </summary>
        internal PaletteSegment FindPalette(byte _id)
        {
            foreach (PaletteSegment item in paletteSegments)
                if (item.PaletteID == _id)
                    return item;

            return null;
        }
        internal ObjectSegment FindObject(ushort _id)
        {
            foreach (ObjectSegment item in objectSegments)
                if (item.ObjectID == _id)
                    return item;

            return null;
        }

        /// <summary>
        /// Picks one more than the highest object id in use, so ids 0, 1 and 5 give 6. Only when
        /// 0xFFFF is already taken does it fall back to the lowest unused id, and it throws if all
        /// 65536 are taken. The caption number starts from the id and is passed by ref to
        /// TestNextId against every existing caption, so it can differ from the id. The new segment
        /// is appended at the end.
        /// </summary>
        public ObjectSegment AddNewObject()
        {
            int next_id;
            // Starting at -1 makes an empty set yield id 0 after the increment.
            next_id = -1;
            for (int i = 0; i < Objects.Length; i++)
                if (Objects[i].ObjectID > next_id)
                    next_id = Objects[i].ObjectID;

            next_id++;
            // Reached only when the highest id is 0xFFFF; scans 0..0xFFFF for the first id no
            // object uses.
            if (next_id > 0xFFFF)
            {
                for (int j = 0; j <= 0xFFFF; j++)
                {
                    bool used = false;
                    for (int k = 0; k < Objects.Length; k++)
                        if (Objects[k].ObjectID == j)
                        {
                            used = true;
                            break;
                        }

                    if (!used)
                    {
                        next_id = j;
                        break;
                    }
                }
            }

            // Still above 0xFFFF only when every id from 0 to 0xFFFF is taken.
            if (next_id > 0xFFFF)
                throw new Exception(StringTable.Get(4830));


            int newCaptionId = next_id;

            for (int i = 0; i < Objects.Length; i++)
                TestNextId(Objects[i].Caption, StringTable.Get(4988), ref newCaptionId);

            ObjectSegment res = new ObjectSegment();
            res.Caption = StringTable.Get(5006) + newCaptionId.ToString();
            // The cast cannot truncate because next_id is at most 0xFFFF here.
            res.ObjectID = (ushort)next_id;

            Array.Resize<ObjectSegment>(ref objectSegments, objectSegments.Length + 1);
            objectSegments[objectSegments.Length - 1] = res;

            return res;
        }

        /// <summary>
        /// Same id rule as AddNewObject over 0..0xFF: ids 2 and 7 give 8, and if 0xFF is taken the
        /// lowest free id is used instead. The new palette gets a full default entry table and is
        /// appended at the end.
        /// </summary>
        public PaletteSegment AddNewPalette()
        {
            int next_id;

            next_id = -1;
            for (int i = 0; i < Palettes.Length; i++)
                if (Palettes[i].PaletteID > next_id)
                    next_id = Palettes[i].PaletteID;

            next_id++;

            if (next_id > 0xFF)
            {
                for (int j = 0; j <= 0xFF; j++)
                {
                    bool used = false;
                    for (int k = 0; k < Palettes.Length; k++)
                        if (Palettes[k].PaletteID == j)
                        {
                            used = true;
                            break;
                        }

                    if (!used)
                    {
                        next_id = j;
                        break;
                    }
                }
            }

            if (next_id > 0xFF)
                throw new Exception(StringTable.Get(5024));

            int newCaptionId = next_id;

            for (int i = 0; i < Palettes.Length; i++)
                TestNextId(Palettes[i].Caption, StringTable.Get(5180), ref newCaptionId);

            PaletteSegment res = new PaletteSegment();
            res.Caption = StringTable.Get(5200) + newCaptionId.ToString();
            res.PaletteID = (byte)next_id;

            // Default table of 0xEC (236) entries with ids 0..0xEB. Entries 0..0xF get Y 0x10, Cr
            // and Cb 0x80 and T = 0x10 * j, so T runs 0x00, 0x10 … 0xF0. Entries 0x10..0xEB get Y
            // equal to their id and T 0xFF.
            res.Entries = new PaletteEntry[0xEC];
            // j is a byte, but both loop limits stay below 0xFF, so the increment cannot wrap
            // around.
            for (byte j = 0; j <= 0xF; j++)
            {
                res.Entries[j] = new PaletteEntry();
                res.Entries[j].id = j;
                res.Entries[j].Cr = 0x80;
                res.Entries[j].Cb = 0x80;
                res.Entries[j].Y = 0x10;
                res.Entries[j].T = (byte)(0x10 * j);
            }
            for (byte j = 0x10; j <= 0xEB; j++)
            {
                res.Entries[j] = new PaletteEntry();
                res.Entries[j].id = j;
                res.Entries[j].Cr = 0x80;
                res.Entries[j].Cb = 0x80;
                res.Entries[j].Y = j;
                res.Entries[j].T = 0xFF;
            }

            Array.Resize<PaletteSegment>(ref paletteSegments, paletteSegments.Length + 1);
            paletteSegments[paletteSegments.Length - 1] = res;

            return res;
        }

        /// <summary>
        /// index may equal Length, which appends; entries from index onward shift one slot right.
        /// The palette's id is not checked against existing ones.
        /// </summary>
        public void InsertPalette(PaletteSegment palette, int index)
        {
            if (index < 0 || index > paletteSegments.Length)
                throw new ArgumentOutOfRangeException();


            Array.Resize(ref paletteSegments, paletteSegments.Length + 1);
            for (int i = paletteSegments.Length - 1; i > index; i--)
                paletteSegments[i] = paletteSegments[i - 1];

            paletteSegments[index] = palette;
        }

        /// <summary>
        /// Inserts a new palette just before the palette that holds id. The new palette takes id -
        /// 1 when that id is free. Otherwise it takes id itself, and the run of palettes from id up
        /// to the first free id moves up by one. Each moved palette is recorded in changedIds as
        /// old id to new id.
        /// </summary>
        public PaletteSegment InsertPalette(byte id, out SortedDictionary<byte, byte> changedIds)
        {
            changedIds = new SortedDictionary<byte, byte>();
            byte nextId = id;

            int index = -1;
            for (int i = 0; i < Palettes.Length; i++)
                if (Palettes[i].PaletteID == id)
                {
                    index = i;
                    break;
                }


            // No palette holds id, so this falls back to appending with a fresh id; changedIds
            // stays empty.
            if (index == -1)
            {
                return AddNewPalette();
            }
            else
            {
                // Stays true only when id is above 0 and id - 1 is unused, in which case nothing
                // needs renumbering.
                bool withouLastChangePalette = true;

                if (nextId > 0)
                {
                    for (int i = 0; i < Palettes.Length; i++)
                        if (Palettes[i].PaletteID == id - 1)
                        {
                            withouLastChangePalette = false;
                            break;
                        }
                }
                else
                {
                    withouLastChangePalette = false;
                }

                int emptySpaceIndex = -1;
                if (!withouLastChangePalette)
                {
                    // Marks every used id, then finds the first free id at or above id; palettes
                    // with ids in [id, free) each move up by one. Example: ids 3, 4, 5 and 7 with
                    // id 4 give free id 6, so 4→5 and 5→6 are recorded and the new palette takes
                    // 4.
                    bool[] ph = new bool[0x100];

                    for (int i = 0; i < Palettes.Length; i++)
                        ph[Palettes[i].PaletteID] = true;
                    for (int i = nextId; i < 0x100; i++)
                        if (!ph[i])
                        {
                            emptySpaceIndex = i;
                            break;
                        }

                    // Every id from id to 0xFF is taken, so nothing can be shifted up.
                    if (emptySpaceIndex == -1)
                        throw new Exception(string.Format(StringTable.Get(5220), nextId));

                    // Incremented ids stay at most 0xFF because each is below emptySpaceIndex. Two
                    // palettes sharing an id in this range would make changedIds.Add throw on the
                    // duplicate key.
                    for (int i = 0; i < Palettes.Length; i++)
                        if (Palettes[i].PaletteID >= nextId && Palettes[i].PaletteID < emptySpaceIndex)
                        {
                            changedIds.Add(Palettes[i].PaletteID, (byte)(Palettes[i].PaletteID + 1));
                            Palettes[i].PaletteID += 1;
                        }
                }

                // Example: ids 4 and 5 with id 4: id 3 is free, so the new palette gets 3 and
                // nothing is renumbered.
                if (withouLastChangePalette)
                    nextId -= 1;

                int captionId = nextId;

                for (int i = 0; i < Palettes.Length; i++)
                    TestNextId(Palettes[i].Caption, StringTable.Get(5380), ref captionId);

                // Palettes returns the resized field, so the shift works on the new array and
                // frees the slot at index.
                Array.Resize<PaletteSegment>(ref paletteSegments, paletteSegments.Length + 1);
                for (int i = Palettes.Length - 1; i > index; i--)
                    Palettes[i] = Palettes[i - 1];

                PaletteSegment res = new PaletteSegment();
                res.Caption = StringTable.Get(5400) + captionId.ToString();
                res.PaletteID = nextId;

                // Same default entry table as AddNewPalette builds.
                res.Entries = new PaletteEntry[0xEC];
                for (byte j = 0; j <= 0xF; j++)
                {
                    res.Entries[j] = new PaletteEntry();
                    res.Entries[j].id = j;
                    res.Entries[j].Cr = 0x80;
                    res.Entries[j].Cb = 0x80;
                    res.Entries[j].Y = 0x10;
                    res.Entries[j].T = (byte)(0x10 * j);
                }
                for (byte j = 0x10; j <= 0xEB; j++)
                {
                    res.Entries[j] = new PaletteEntry();
                    res.Entries[j].id = j;
                    res.Entries[j].Cr = 0x80;
                    res.Entries[j].Cb = 0x80;
                    res.Entries[j].Y = j;
                    res.Entries[j].T = 0xFF;
                }
                // Placed at the former position of the palette that held id, which now sits one
                // slot later.
                paletteSegments[index] = res;
                return res;
            }
        }

        /// <summary>
        /// index may equal Length, which appends; the object's id is not checked against existing
        /// ones.
        /// </summary>
        public void InsertObject(ObjectSegment objectSegment, int index)
        {
            if (index < 0 || index > objectSegments.Length)
                throw new ArgumentOutOfRangeException();

            Array.Resize(ref objectSegments, objectSegments.Length + 1);
            for (int i = objectSegments.Length - 1; i > index; i--)
                objectSegments[i] = objectSegments[i - 1];

            objectSegments[index] = objectSegment;
        }

        /// <summary>
        /// Object counterpart of the id-based InsertPalette, with the same renumbering rule over
        /// ushort ids. Example: ids 10, 11 and 13 with id 11 record 11→12, and the new object takes
        /// 11 just before the object that held 11.
        /// </summary>
        public ObjectSegment InsertObject(ushort id, out SortedDictionary<ushort, ushort> changedIds)
        {
            changedIds = new SortedDictionary<ushort, ushort>();
            ushort nextId = id;

            int index = -1;
            for (int i = 0; i < Objects.Length; i++)
                if (Objects[i].ObjectID == id)
                {
                    index = i;
                    break;
                }


            if (index == -1)
            {
                // No object holds id, so this appends with a fresh id and changedIds stays empty.
                return AddNewObject();

            }
            else
            {
                bool withouLastChangeObject = true;

                if (nextId > 0)
                {
                    for (int i = 0; i < Objects.Length; i++)
                        if (Objects[i].ObjectID == id - 1)
                        {
                            withouLastChangeObject = false;
                            break;
                        }
                }
                else
                {
                    withouLastChangeObject = false;
                }

                int emptySpaceIndex = -1;
                if (!withouLastChangeObject)
                {
                    // One flag per possible ushort id, 65536 entries.
                    bool[] ph = new bool[0x10000];

                    for (int i = 0; i < Objects.Length; i++)
                        ph[Objects[i].ObjectID] = true;
                    // i is an int, so it can reach 0xFFFF and stop without wrapping.
                    for (int i = nextId; i <= 0xFFFF; i++)
                        if (!ph[i])
                        {
                            emptySpaceIndex = i;
                            break;
                        }

                    if (emptySpaceIndex == -1)
                        throw new Exception(string.Format(StringTable.Get(5420), nextId));

                    // Incremented ids stay at most 0xFFFF because each is below emptySpaceIndex.
                    for (int i = 0; i < Objects.Length; i++)
                        if (Objects[i].ObjectID >= nextId && Objects[i].ObjectID < emptySpaceIndex)
                        {
                            changedIds.Add(Objects[i].ObjectID, (ushort)(Objects[i].ObjectID + 1));
                            Objects[i].ObjectID += 1;
                        }
                }

                // id - 1 was free, so the new object takes it without renumbering.
                if (withouLastChangeObject)
                    nextId -= 1;

                int captionId = nextId;
                for (int i = 0; i < Objects.Length; i++)
                    TestNextId(Objects[i].Caption, StringTable.Get(5582), ref captionId);

                // Objects returns the resized field, so the shift works on the new array and frees
                // the slot at index.
                Array.Resize<ObjectSegment>(ref objectSegments, objectSegments.Length + 1);
                for (int i = Objects.Length - 1; i > index; i--)
                    Objects[i] = Objects[i - 1];


                ObjectSegment res = new ObjectSegment();
                res.Caption = StringTable.Get(5600) + captionId.ToString();
                res.ObjectID = nextId;

                objectSegments[index] = res;

                return res;
            }
        }

        /// <summary>
        /// Shifts the later entries left over index, then drops the last slot; throws for index
        /// outside 0..Length-1.
        /// </summary>
        public void DeleteObject(int index)
        {
            if (index < 0 || index >= objectSegments.Length)
                throw new ArgumentOutOfRangeException();


            for (int i = index; i < objectSegments.Length - 1; i++)
                objectSegments[i] = objectSegments[i + 1];

            Array.Resize(ref objectSegments, objectSegments.Length - 1);
        }

        /// <summary>
        /// Indexes refer to positions before any removal. Slots are nulled first and compacted once
        /// at the end, so earlier removals do not shift later indexes. Out-of-range and repeated
        /// indexes are ignored, and when none is valid the array is left as it was.
        /// </summary>
        public void DeleteObjects(int[] indexes)
        {
            bool was = false;
            for (int i = 0; i < indexes.Length; i++)
            {
                if (indexes[i] < 0 || indexes[i] >= objectSegments.Length)
                {
                    continue;
                }
                else
                {
                    was = true;
                    objectSegments[indexes[i]] = null;
                }
            }

            if (was)
            {
                List<ObjectSegment> l = new List<ObjectSegment>();

                foreach (ObjectSegment item in objectSegments)
                    if (item != null)
                        l.Add(item);

                objectSegments = l.ToArray();
            }
        }

        /// <summary>
        /// Same two-pass removal as DeleteObjects, applied to palettes.
        /// </summary>
        public void DeletePalettes(int[] indexes)
        {
            bool was = false;
            for (int i = 0; i < indexes.Length; i++)
            {
                if (indexes[i] < 0 || indexes[i] >= paletteSegments.Length)
                {
                    continue;
                }
                else
                {
                    was = true;
                    paletteSegments[indexes[i]] = null;
                }
            }

            if (was)
            {
                List<PaletteSegment> l = new List<PaletteSegment>();

                foreach (PaletteSegment item in paletteSegments)
                    if (item != null)
                        l.Add(item);

                paletteSegments = l.ToArray();
            }
        }

        /// <summary>
        /// Shifts the later palettes left over index, then drops the last slot; throws for index
        /// outside 0..Length-1.
        /// </summary>
        public void DeletePalette(int index)
        {
            if (index < 0 || index >= paletteSegments.Length)
                throw new ArgumentOutOfRangeException();


            for (int i = index; i < paletteSegments.Length - 1; i++)
                paletteSegments[i] = paletteSegments[i + 1];

            Array.Resize(ref paletteSegments, paletteSegments.Length - 1);
        }

        /// <summary>
        /// Collects object ids referenced by page 0 of the interactive composition into five
        /// sorted, duplicate-free groups in a fixed order. The groups are in-effect objects, then
        /// the normal, selected and activated button ranges, then out-effect objects. Each group
        /// leaves out ids already in an earlier group, so an id lands in at most one group. When
        /// page 0 is unavailable every entry of res stays null.
        /// </summary>
        private ushort[][] GetObjectIdGroups()
        {
            ushort[][] res = new ushort[5][];
            List<ushort> l = new List<ushort>();

            if (Interactive != null && Interactive.InterData != null && Interactive.InterData.Pages != null && Interactive.InterData.Pages.Length > 0 && Interactive.InterData.Pages[0] != null)
            {
                Page p = Interactive.InterData.Pages[0];
                if (p.InEffects != null && p.InEffects.Effects != null)
                {
                    Effect[] efs = p.InEffects.Effects;
                    for (int i = 0; i < efs.Length; i++)
                    {
                        Effect ef = efs[i];
                        CompositionObject[] cos = ef.Objects;

                        for (int j = 0; j < cos.Length; j++)
                        {
                            CompositionObject co = cos[j];
                            // 0xFFFF marks an unset reference and is skipped.
                            if (co.ObjectIdRef != 0xFFFF && l.IndexOf(co.ObjectIdRef) == -1)
                                l.Add(co.ObjectIdRef);
                        }
                    }
                }
                // res[0] has to be complete before the button passes, because they test membership
                // against it.
                res[0] = l.ToArray(); Array.Sort(res[0]);
                l.Clear();

                if (p.BOGs != null)
                {
                    BOG[] bogs = p.BOGs;
                    for (int i = 0; i < bogs.Length; i++)
                    {
                        BOG bog = bogs[i];
                        Button[] bs = bog.Buttons;
                        for (int j = 0; j < bs.Length; j++)
                        {
                            Button b = bs[j];

                            // A range is skipped only when both of its ends are 0xFFFF.
                            if (b.Normal_start_object_id_ref == 0xFFFF && b.Normal_end_object_id_ref == 0xFFFF)
                                continue;

                            // Reversed ends are swapped and the range is inclusive, so start 7 and
                            // end 5 add 5, 6 and 7.
                            ushort start = b.Normal_start_object_id_ref, end = b.Normal_end_object_id_ref;
                            if (end < start)
                            {
                                start = end;
                                end = b.Normal_start_object_id_ref;
                            }

                            // k is an int, so an end of 0xFFFF does not make the loop wrap around.
                            for (int k = start; k <= end; k++)
                                if (Array.IndexOf(res[0], (ushort)k) == -1 && l.IndexOf((ushort)k) == -1)
                                    l.Add((ushort)k);
                        }
                    }
                }
                res[1] = l.ToArray(); Array.Sort(res[1]);
                l.Clear();

                if (p.BOGs != null)
                {
                    BOG[] bogs = p.BOGs;
                    for (int i = 0; i < bogs.Length; i++)
                    {
                        BOG bog = bogs[i];
                        Button[] bs = bog.Buttons;
                        for (int j = 0; j < bs.Length; j++)
                        {
                            Button b = bs[j];

                            if (b.Selected_start_object_id_ref == 0xFFFF && b.Selected_end_object_id_ref == 0xFFFF)
                                continue;

                            ushort start = b.Selected_start_object_id_ref, end = b.Selected_end_object_id_ref;
                            if (end < start)
                            {
                                start = end;
                                end = b.Selected_start_object_id_ref;
                            }

                            for (int k = start; k <= end; k++)
                                if (Array.IndexOf(res[0], (ushort)k) == -1 && Array.IndexOf(res[1], (ushort)k) == -1 && l.IndexOf((ushort)k) == -1)
                                    l.Add((ushort)k);
                        }
                    }
                }
                res[2] = l.ToArray(); Array.Sort(res[2]);
                l.Clear();

                if (p.BOGs != null)
                {
                    BOG[] bogs = p.BOGs;
                    for (int i = 0; i < bogs.Length; i++)
                    {
                        BOG bog = bogs[i];
                        Button[] bs = bog.Buttons;
                        for (int j = 0; j < bs.Length; j++)
                        {
                            Button b = bs[j];

                            if (b.Activated_start_object_id_ref == 0xFFFF && b.Activated_end_object_id_ref == 0xFFFF)
                                continue;

                            ushort start = b.Activated_start_object_id_ref, end = b.Activated_end_object_id_ref;
                            if (end < start)
                            {
                                start = end;
                                end = b.Activated_start_object_id_ref;
                            }

                            for (int k = start; k <= end; k++)
                                if (Array.IndexOf(res[0], (ushort)k) == -1 && Array.IndexOf(res[1], (ushort)k) == -1 && Array.IndexOf(res[2], (ushort)k) == -1 && l.IndexOf((ushort)k) == -1)
                                    l.Add((ushort)k);
                        }
                    }
                }
                res[3] = l.ToArray(); Array.Sort(res[3]);
                l.Clear();

                // The out-effect group excludes ids found in any of the four earlier groups.
                if (p.OutEffects != null && p.OutEffects.Effects != null)
                {
                    Effect[] efs = p.OutEffects.Effects;
                    for (int i = 0; i < efs.Length; i++)
                    {
                        Effect ef = efs[i];
                        CompositionObject[] cos = ef.Objects;

                        for (int j = 0; j < cos.Length; j++)
                        {
                            CompositionObject co = cos[j];
                            if (co.ObjectIdRef != 0xFFFF &&
                                Array.IndexOf(res[0], co.ObjectIdRef) == -1 &&
                                Array.IndexOf(res[1], co.ObjectIdRef) == -1 &&
                                Array.IndexOf(res[2], co.ObjectIdRef) == -1 &&
                                Array.IndexOf(res[3], co.ObjectIdRef) == -1 &&
                                l.IndexOf(co.ObjectIdRef) == -1)
                                l.Add(co.ObjectIdRef);
                        }
                    }
                }
                res[4] = l.ToArray(); Array.Sort(res[4]);

            }

            return res;
        }

        /// <summary>
        /// Checks that objects appear group by group in GetObjectIdGroups order. Any order is
        /// allowed within a group, but a group must be used up before an object from a later
        /// non-empty group appears. Matched ids are overwritten with 0xFFFF to mark them consumed.
        /// Example: with groups {1, 2} then {3}, order 2, 1, 3 passes, while 1, 3, 2 fails because
        /// 2 is unused when 3 appears.
        /// </summary>
        private bool IsObjectsOrderCorrect()
        {
            ushort[][] groups = GetObjectIdGroups();

            // Null groups mean page 0 is unavailable, so there is nothing to check against.
            if (groups[0] == null)
                return true;

            int index = -1;
            for (int i = 0; i < 5; i++)
                if (groups[i].Length > 0)
                {
                    index = i;
                    break;
                }
            if (index == -1)
                return true;

            foreach (ObjectSegment item in objectSegments)
            {
                // An object repeating an already consumed id is not found here, so it is checked
                // against the next group instead.
                int r = Array.IndexOf(groups[index], item.ObjectID);
                if (r >= 0)
                    groups[index][r] = 0xFFFF;
                else
                {
                    for (int i = 0; i < groups[index].Length; i++)
                        if (groups[index][i] != 0xFFFF)
                            return false;

                    bool yr = false;
                    for (int i = index + 1; i < 5; i++)
                        if (groups[i].Length > 0)
                        {
                            index = i;
                            yr = true;
                            break;
                        }

                    // With no later non-empty group left, the remaining objects are not checked.
                    if (!yr)
                        return true;

                    r = Array.IndexOf(groups[index], item.ObjectID);
                    if (r >= 0)
                        groups[index][r] = 0xFFFF;
                    else
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the order only when the check fails. Objects are taken group by group and,
        /// within a group, by ascending id, moving every object with that id. Objects whose ids are
        /// in no group follow in their previous order. Example: objects 5, 1, 9 with groups {1} and
        /// {5} become 1, 5, 9.
        /// </summary>
        public void CorrectObjectsOrder()
        {
            // The early return also keeps null groups from reaching the loops below, because null
            // groups make the check pass.
            if (IsObjectsOrderCorrect())
                return;


            ushort[][] groups = GetObjectIdGroups();
            // The copy is nulled as objects are taken, so each object is placed exactly once.
            ObjectSegment[] remaining = new ObjectSegment[objectSegments.Length];
            Array.Copy(objectSegments, remaining, objectSegments.Length);
            List<ObjectSegment> l = new List<ObjectSegment>();
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < groups[i].Length; j++)
                    for (int k = 0; k < remaining.Length; k++)
                        if (remaining[k] != null && remaining[k].ObjectID == groups[i][j])
                        {
                            l.Add(remaining[k]);
                            remaining[k] = null;
                        }
            for (int i = 0; i < remaining.Length; i++)
                if (remaining[i] != null)
                    l.Add(remaining[i]);

            objectSegments = l.ToArray();
        }

        /// <summary>
        /// Reads segments from br until an end segment or the end of the stream, fills this
        /// instance and returns it. The interactive data and each object may span several segments:
        /// a first-flag segment starts a new buffer, later ones append to it, and a last-flag
        /// segment decodes it. The palettes and objects read here replace the current arrays, and
        /// unknown segment types are skipped by their declared length.
        /// </summary>
        public IGDisplaySet Demux(BitStreamReader br)
        {
            byte[] interactivePayload = null;
            int interactivePayloadPosition = 0;

            List<PaletteSegment> palettes = new List<PaletteSegment>();
            byte[] objectPayload = null;
            int objectPayloadPosition = 0;

            List<ObjectSegment> objects = new List<ObjectSegment>();

            while (!br.Eof)
            {
                SegmentDescriptor segDescriptor = SegmentDescriptor.Read(br);

                switch (segDescriptor.Type)
                {
                    case (byte)0x18: //Interactive Composition Segment
                        {
                            InteractiveHeader interactiveHeader = new InteractiveHeader().Demux(br);
                            // The payload is the segment length minus the header size; a negative
                            // value means the segment is malformed.
                            int dataLength = segDescriptor.Length - interactiveHeader.GetSize();
                            if (dataLength < 0)
                                throw new InvalidDataException();

                            if (interactiveHeader.GetSequenceDescriptor().FirstFlag)
                            {
                                // The buffer size comes from the next 24 bits of the stream plus
                                // 3, and the first chunk must fit inside it.
                                uint payloadSize = (uint)br.NextBits(24);
                                interactivePayload = new byte[payloadSize + 3];

                                if (dataLength > interactivePayload.Length)
                                    throw new InvalidDataException();

                                br.ReadBytes(interactivePayload, 0, dataLength);
                                interactivePayloadPosition = dataLength;
                            }
                            else
                            {
                                // A continuation with no preceding first segment, or one that
                                // would overrun the buffer, is rejected.
                                if (interactivePayload == null || dataLength > interactivePayload.Length - interactivePayloadPosition)
                                    throw new InvalidDataException();

                                br.ReadBytes(interactivePayload, interactivePayloadPosition, dataLength);
                                interactivePayloadPosition += dataLength;
                            }

                            if (interactiveHeader.GetSequenceDescriptor().LastFlag)
                            {
                                // The buffer is decoded only once the last fragment is in; the
                                // decoded data goes into the segment the constructor created.
                                Interactive.InterData = new InteractiveComposition().Demux(new BitArrayReader(interactivePayload));
                                Interactive.Composition = interactiveHeader.GetComposition();
                                Interactive.Video = interactiveHeader.GetVideo();
                            }
                            break;
                        }
                    case (byte)0x14: //Palette Segment
                        {
                            PaletteSegment paletteSegment = new PaletteSegment().Demux(br, segDescriptor);
                            // Captions are numbered from 1 in stream order, independent of the
                            // palette's own id.
                            paletteSegment.Caption = StringTable.Get(5618) + (palettes.Count + 1);
                            palettes.Add(paletteSegment);
                            break;
                        }
                    case (byte)0x15: //Object Segment
                        {
                            ObjectHeader objectHeader = new ObjectHeader().Demux(br);
                            // A header larger than the declared segment length means the segment
                            // is malformed.
                            if (segDescriptor.Length - objectHeader.Size < 0)
                                throw new InvalidDataException();

                            if (objectHeader.SequenceDescriptor.FirstFlag)
                            {
                                // Object buffers grow exactly: the first fragment allocates its
                                // own length, and each later one enlarges the array by its length
                                // before appending.
                                objectPayload = new byte[segDescriptor.Length - objectHeader.Size];
                                br.ReadBytes(objectPayload, 0, segDescriptor.Length - objectHeader.Size);
                                objectPayloadPosition = segDescriptor.Length - objectHeader.Size;
                            }
                            else
                            {
                                Array.Resize<byte>(ref objectPayload, objectPayloadPosition + segDescriptor.Length - objectHeader.Size);
                                br.ReadBytes(objectPayload, objectPayloadPosition, segDescriptor.Length - objectHeader.Size);
                                objectPayloadPosition += segDescriptor.Length - objectHeader.Size;
                            }

                            if (objectHeader.SequenceDescriptor.LastFlag)
                            {
                                ObjectSegment objectSegment = new ObjectSegment();
                                // Captions count completed objects from 1 in stream order.
                                objectSegment.Caption = StringTable.Get(5638) + (objects.Count + 1).ToString();
                                objectSegment.ObjectID = objectHeader.ObjectID;
                                objectSegment.VersionNumber = objectHeader.VersionNumber;

                                // The complete run-length data is turned into a pixel map only
                                // after the last fragment.
                                objectSegment.Pixelmap = ObjectSegment.RLEToPixelmap(objectPayload);

                                objects.Add(objectSegment);
                            }
                            break;
                        }
                    case (byte)0x80: //End of Display Set Segment
                        {
                            // Returning here leaves any later bytes in br unread.
                            Palettes = palettes.ToArray();
                            Objects = objects.ToArray();
                            return this;
                        }
                    default:
                        br.SkipBytes(segDescriptor.Length);
                        break;
                }
            }

            // Reaching the end of the stream without an end segment still stores whatever was
            // read.
            Palettes = palettes.ToArray();
            Objects = objects.ToArray();

            return this;
        }
    }
}
