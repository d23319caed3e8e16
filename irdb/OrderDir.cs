/*
 * Sort direction with two members; ASC is member zero and so the default.
 */
namespace irdb;

public enum OrderDir
{
    ASC, DESC
}
