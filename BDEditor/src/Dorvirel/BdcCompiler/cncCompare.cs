/*
 * Declares seven comparison command types on ncCompare; each overrides only OperatorName, so all
 * other behaviour comes from ncCompare and the types differ to callers only by class.
 */
namespace Dorvirel.BdcCompiler
{
    class ncBC : ncCompare
    {
        /// <summary>
        /// All seven overrides return the same string, so OperatorName does not tell them apart.
        /// </summary>
        protected override string OperatorName() { return "undef"; }
    }

    class ncEQ : ncCompare
    {
        protected override string OperatorName() { return "undef"; }
    }

    class ncNE : ncCompare
    {
        protected override string OperatorName() { return "undef"; }
    }

    class ncGE : ncCompare
    {
        protected override string OperatorName() { return "undef"; }
    }

    class ncGT : ncCompare
    {
        protected override string OperatorName() { return "undef"; }
    }

    class ncLE : ncCompare
    {
        protected override string OperatorName() { return "undef"; }
    }

    class ncLT : ncCompare
    {
        protected override string OperatorName() { return "undef"; }
    }
}
