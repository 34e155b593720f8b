/*
 * Declares TempDummies, a public class with no fields, methods or state.
 */
namespace TELLERIO.Common.Definitions.PP60
{
    public class TempDummies
    {
    }
}
