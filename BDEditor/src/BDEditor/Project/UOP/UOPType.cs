/*
 * Two states: Permitted is 0, and Prohibited takes the next value, 1.
 */
namespace BDEditor.Project.UOP
{
    public enum UOPType
    {
        Permitted = 0,
        Prohibited
    }
}
