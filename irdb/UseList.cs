/*
 * Yes/no flag as an enum; NO is member zero and so the default.
 */
namespace irdb;

public enum UseList
{
	NO, YES
}
