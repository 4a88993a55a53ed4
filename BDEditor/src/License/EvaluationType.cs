/*
 * Two evaluation kinds, limited either by trial days or by runtime minutes.
 */
namespace License
{
    enum EvaluationType
    {
        Trial_Days,
        Runtime_Minutes
    }
}
