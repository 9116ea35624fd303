/*
 * Lets a subclass call Create publicly: with Foo : TypedBaseCommand<Foo>, Foo.Create(parent)
 * builds a Foo.
 */
using UnityEngine;

public class TypedBaseCommand<T> : BaseCommand where T : BaseCommand
{
	public static T Create(BaseCommand parent)
	{
		return BaseCommand.Create<T>(parent);
	}
}
