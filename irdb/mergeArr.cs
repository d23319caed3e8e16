/*
 * Delegate type that takes an int2p parameter and returns an int result.
 */
namespace irdb;

public delegate int mergeArr(int2p param);
