/*
 * Log entry reporting that a GOP lacks aspect-ratio information from the SPS. GetText appends the
 * stored GOP index after the message's trailing space.
 */
using Dorvirel.Mom;
using MESManager;

namespace Dorvirel.Mom
{
    public class AspectRatioMissingLogItem : ErrorWarningLogItem
    {
        private long gopIndex;

        public AspectRatioMissingLogItem(bool ErrorOrWarning, long GOPIndex)
            : base(ErrorOrWarning)
        {
gopIndex = GOPIndex;
        }

        public override string GetText()
        {
            return "GOPSmryTbl.AspectRatioMissing의 경우 SPS로부터의 화면 비율 정보가 포함되지 않았습니다. " + gopIndex.ToString();
        }

    }
}
