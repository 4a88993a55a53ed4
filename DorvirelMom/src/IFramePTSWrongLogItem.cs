using Dorvirel.Mom;
using MESManager;

namespace Dorvirel.Mom
{
    public class IFramePTSWrongLogItem : ErrorWarningLogItem
    {
        private long gopIndex;

        public IFramePTSWrongLogItem(bool ErrorOrWarning, long GOPIndex)
            : base(ErrorOrWarning)
        {
gopIndex = GOPIndex;
        }

        /// <summary>
        /// The message text is fixed; only the group index appended at the end varies between
        /// entries.
        /// </summary>
        public override string GetText()
        {
            return "GOPSmryTbl.IFramePTSRight의 경우 첫번째 I 프레임에 대한 PTS는 0으로 설정되거나 광고 프레임에 의해 80 밀리세컨드로 설정된 반면에, 나머지 프레임에 대해 PTS는 상기한 규칙들에 의해 설정되지 않았습니다. " + gopIndex.ToString();
        }

    }
}
