/*
 * Defines an attribute that takes a Type and discards it.
 */
using System;

public class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type t)
	{
	}
}
