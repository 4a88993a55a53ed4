/*
 * Log entry reporting missing AUD NAL units in a GOP's picture units. The constructor keeps the
 * GOP index, and GetText appends it to a fixed Korean message.
 */
using Dorvirel.Mom;
using MESManager;

namespace Dorvirel.Mom
{
    public class AUDUnitMissingLogItem : ErrorWarningLogItem
    {
        private long gopIndex;

        public AUDUnitMissingLogItem(bool ErrorOrWarning, long GOPIndex)
            : base(ErrorOrWarning)
        {
gopIndex = GOPIndex;
        }

        public override string GetText()
        {
            return "GOPSmryTbl.AUDUnitMissing의 경우 I나 P Slice 부호화된 GOP들의 PIC 유닛에 AUD NAL 유닛이 포함되지 않았습니다. " + gopIndex.ToString();
        }

    }
}
