/*
 * Declares an empty internal static class with no members.
 */
using SQLite;

internal static class IteratorStateMachines
{
}
