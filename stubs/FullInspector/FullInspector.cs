// Stand-in for the Full Inspector editor plug-in (FullInspector): the game's files only say `using FullInspector;`
// and use none of its types, so the namespace just has to exist.
namespace FullInspector
{
    internal static class StandIn { }
}
