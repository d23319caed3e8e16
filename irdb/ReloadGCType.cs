/*
 * Three reload garbage-collection modes; NONE, the default, is member zero.
 */
namespace irdb;

public enum ReloadGCType
{
  NONE,
  DELAYED_SHREAD,
  ALL_CASES
}
