/*
 * Two states with explicit values: Permitted is 0 and Prohibited is 1.
 */
namespace EasyBD.Project.UOP
{
    public enum UOPType
    {
        Permitted = 0,
        Prohibited = 1
    }
}
