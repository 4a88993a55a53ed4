/*
 * Groups an encoded graphic item's type, size, DTS, PTS and reserved bits.
 */
namespace BDEditor.SUP
{
    public struct MUIItem
    {
        public byte graphic_enc_item_type;
        public int enc_item_size;
        public long DTS;
        public long PTS;
        public byte reserved_bits1;
    }
}
