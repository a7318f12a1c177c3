using System;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine and fresh static state of the game's scripts, as at the start of a run.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		Host.Quiet = true;
		foreach (Type type in typeof(PopupManager).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
			if (type.TypeInitializer == null) continue;
			// Invoking a type initializer through reflection does not run it again: call it from IL.
			DynamicMethod rerun = new DynamicMethod("", null, null, type.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
	}

	/// <summary>Presses a button as EZ GUI's UIManager does when the pointer hits it.</summary>
	protected static void Press(UIButton button, POINTER_INFO.INPUT_EVENT evt = POINTER_INFO.INPUT_EVENT.TAP)
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = evt, targetObj = button };
		button.OnInput(ref ptr);
	}
}
