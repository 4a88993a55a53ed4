/*
 * Log entry for a GOP lacking SPS frame-rate information. GetText returns the fixed Korean message
 * followed by the GOP index, so index 7 ends in "... 7".
 */
using Dorvirel.Mom;
using MESManager;

namespace Dorvirel.Mom
{
    public class FrameRateMissingLogItem : ErrorWarningLogItem
    {
        private long gopIndex;

        public FrameRateMissingLogItem(bool ErrorOrWarning, long GOPIndex)
            : base(ErrorOrWarning)
        {
gopIndex = GOPIndex;
        }

        public override string GetText()
        {
            return "GOPSmryTbl.FrameRateMissing의 경우 SPS로부터의 프레임 레이트 정보가 포함되지 않았습니다. " + gopIndex.ToString();
        }

    }
}
