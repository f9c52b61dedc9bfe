/*
 * Holds one static init method whose body is empty.
 */
using UnityEngine;



public class TestMgr {
	public static void TestBuglyInit()
    {
	}
}
