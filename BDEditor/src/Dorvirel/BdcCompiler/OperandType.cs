/*
 * Numbers operand kinds: reserved (0), immediate value (1), GPR (2) or PSR (3).
 */
namespace Dorvirel.BdcCompiler
{
    enum OperandType
    {
        reserved = 0,
        Immediate = 1,
        GPR = 2,
        PSR = 3
    }
}
