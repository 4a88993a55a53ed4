/*
 * Declares thirteen command types that derive from HDMVCommand with no members of their own, so
 * each compiles entirely through HDMVCommand's inherited behaviour.
 */
namespace Dorvirel.BdcCompiler
{
    class ncNop : HDMVCommand
    {
    }

    class ncBreak : HDMVCommand
    {
    }

    class ncJumpObject : HDMVCommand
    {
    }

    class ncJumpTitle : HDMVCommand
    {
    }

    class ncCallObject : HDMVCommand
    {
    }

    class ncCallTitle : HDMVCommand
    {
    }

    class ncResume : HDMVCommand
    {
    }

    class ncPlayPL : HDMVCommand
    {
    }

    class ncPlayPLatPI : HDMVCommand
    {
    }

    class ncPlayPLatMK : HDMVCommand
    {
    }

    class ncTerminatePL : HDMVCommand
    {
    }

    class ncLinkPI : HDMVCommand
    {
    }

    class ncLinkMK : HDMVCommand
    {
    }
}
