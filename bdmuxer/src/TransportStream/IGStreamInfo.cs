/*
 * Builds the clip-info stream entry and the playlist stream-attribute record for one stream, each
 * stamped with the coding type held by the base class. Each language-code overload calls the
 * matching override and then writes the code into its PG_language_code field. The stream reports
 * no HDMV descriptors and a fixed value from GetRxMb.
 */
namespace Dorvirel.TransportStream
{
    using Dorvirel;
    using Dorvirel.ClipInfo;
    using Dorvirel.Playlist;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [LicenseProvider(typeof(DorvirelLicenseProvider))]
    public class IGStreamInfo : MediaStreamInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IGStreamInfo(MesReader mes) : base(mes, true)
        {
            // Runs only after base(mes, true) has completed; LicenseManager.Validate throws when
            // no valid license is granted, so construction fails.
            LicenseManager.Validate(typeof(IGStreamInfo));
        }

        public override streams_in_ps GetClipInfo_streams_in_ps(ushort PID)
        {
            streams_in_ps _ps = new streams_in_ps();
            _ps.stream_PID = PID;
            _ps.stream_coding_info.stream_coding_type = base.StreamCodingType;
            return _ps;
        }

        public streams_in_ps GetClipInfo_streams_in_ps(ushort PID, string language_code)
        {
            // Reuses the override so the PID and coding type are set before the language code is
            // added.
            streams_in_ps _ps = this.GetClipInfo_streams_in_ps(PID);
            _ps.stream_coding_info.PG_language_code = language_code;
            return _ps;
        }

        public override MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes()
        {
            MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes _attributes = new MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes();
            _attributes.stream_coding_type = base.StreamCodingType;
            return _attributes;
        }

        public MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes GetPlayListStreamAttributes(string language_code)
        {
            MoviePlayListFileMPLSPlayListPlayItemSTN_tableStream_attributes _attributes = this.GetPlayListStreamAttributes();
            _attributes.PG_language_code = language_code;
            return _attributes;
        }

        protected override HDMV_descriptor[] GetHDMVDescriptors()
        {
            // An empty array rather than null, so callers can loop over it without checking.
            return new HDMV_descriptor[0];
        }

        public override int GetRxMb()
        {
            // 0x12c0 is 4800 in decimal.
            return 0x12c0;
        }
    }
}
