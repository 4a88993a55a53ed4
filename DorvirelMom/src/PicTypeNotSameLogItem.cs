/*
 * Log entry for a GOP whose PicType value was not set as expected. The error-or-warning flag goes
 * to the base constructor, and GetText uses the stored GOP index.
 */
using Dorvirel.Mom;
using MESManager;

namespace Dorvirel.Mom
{
    public class PicTypeNotSameLogItem : ErrorWarningLogItem
    {
        private long gopIndex;

        public PicTypeNotSameLogItem(bool ErrorOrWarning, long GOPIndex)
            : base(ErrorOrWarning)
        {
gopIndex = GOPIndex;
        }

        public override string GetText()
        {
            return "GOPSmryTbl.PicType의 경우 一定의 값을 갖는 공백으로 설정이 되지 않았습니다. " + gopIndex.ToString();
        }

    }
}
