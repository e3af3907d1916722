/*
 * Declares CallBackObjPool, a delegate type for methods with no parameters and no return value.
 */
using System;

namespace BRITEZA.Foundation.Memory {
	public delegate void CallBackObjPool();
}
