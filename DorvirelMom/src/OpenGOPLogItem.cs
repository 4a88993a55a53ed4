/*
 * Log entry for a GOP whose OpenGOP value, per its message, was not determined from the ratio of
 * macro block types. GetText appends the stored GOP index.
 */
using Dorvirel.Mom;
using MESManager;

namespace Dorvirel.Mom
{
    public class OpenGOPLogItem : ErrorWarningLogItem
    {
        private long gopIndex;

        public OpenGOPLogItem(bool ErrorOrWarning, long GOPIndex)
            : base(ErrorOrWarning)
        {
gopIndex = GOPIndex;
        }

        public override string GetText()
        {
            return "GOPSmryTbl.OpenGOP의 경우 리눅스 지원 macro block 타입의 비율에 기반하여 결정되지 않았습니다. " + gopIndex.ToString();
        }

    }
}
