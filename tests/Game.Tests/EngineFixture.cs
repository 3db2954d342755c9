using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time and each starts from a clean one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh start of the game would: the previous test's connections closed, the
/// engine's objects, queues and registrations gone, the static fields of the game's classes and of
/// the UI stand-in as the process began with them (singletons, caches, counters, flags, loaded
/// data), and a device folder of its own (PlayerPrefs, downloads) under the SDK's default account.
/// Test classes may order their own tests in any way and xunit orders the classes at random, so
/// nothing may carry over from one test to the next.
/// </summary>
public abstract class EngineTest
{
	static readonly string devices = Path.Combine(Path.GetTempPath(), "game-tests");

	protected EngineTest()
	{
		NetConnectThreadManager.disconnect();
		EngineHost.Reset();
		FreshStatics.Restore();
		RemoveDevice(EngineHost.PersistentDataPath);
		EngineHost.PersistentDataPath = Path.Combine(devices, Guid.NewGuid().ToString("N"));
		EngineHost.SdkAccount = FreshStatics.SdkAccount;
	}

	/// <summary>The previous test's device folder, when it was one of these.</summary>
	static void RemoveDevice(string dir)
	{
		if (!dir.StartsWith(devices + Path.DirectorySeparatorChar)) return;
		try { Directory.Delete(dir, true); }
		catch (IOException) { }
		catch (UnauthorizedAccessException) { }
	}
}

/// <summary>
/// The static fields of the game's assemblies as their type initializers leave them, taken once when
/// the test assembly loads (before any test ran), and put back before each test. Values are kept as
/// they were; an array is copied again; any other object (a list or dictionary, a state object made by
/// "new X()") is made anew of its type, with the items it began with. A readonly collection that
/// began empty is emptied; other readonly fields are left alone.
/// </summary>
public static class FreshStatics
{
	static readonly List<Action> restores = new List<Action>();

	/// <summary>EngineHost.SdkAccount as the process began with it.</summary>
	public static readonly string SdkAccount;

	static FreshStatics()
	{
		SdkAccount = EngineHost.SdkAccount;
		// the game (Assembly-CSharp), the UI stand-in (NGUI, LeanTween) and the player's scene table
		foreach (Assembly asm in new[] { typeof(SanguoPlayer).Assembly, typeof(UICamera).Assembly, typeof(Scenes).Assembly })
		{
			foreach (Type type in asm.GetTypes()) Capture(type);
		}
	}

	[ModuleInitializer]
	internal static void Init()
	{
		RuntimeHelpers.RunClassConstructor(typeof(FreshStatics).TypeHandle);
	}

	public static void Restore()
	{
		foreach (Action a in restores) a();
	}

	static void Capture(Type type)
	{
		if (type.ContainsGenericParameters || type.FullName.Contains("<")) return;
		RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (f.IsLiteral) continue;
			FieldInfo field = f;
			object value = field.GetValue(null);
			if (field.IsInitOnly)
			{
				// a readonly list or table that began empty holds what the run added to it
				ICollection empty = value as ICollection;
				if (empty != null && !(value is Array) && empty.Count == 0)
				{
					MethodInfo clear = value.GetType().GetMethod("Clear", Type.EmptyTypes);
					if (clear != null) restores.Add(() => clear.Invoke(value, null));
				}
				continue;
			}
			if (value == null || value is string || field.FieldType.IsValueType || value.GetType().IsValueType)
			{
				restores.Add(() => field.SetValue(null, value));
			}
			else if (value is Array)
			{
				Array first = (Array)((Array)value).Clone();
				restores.Add(() => field.SetValue(null, first.Clone()));
			}
			else if (value is Delegate)
			{
				restores.Add(() => field.SetValue(null, value));
			}
			else
			{
				Type kind = value.GetType();
				ICollection items = value as ICollection;
				if (items != null && items.Count > 0)
				{
					// a list or table that begins with items: a copy of them each time (copy constructor)
					object first = Activator.CreateInstance(kind, value);
					restores.Add(() => field.SetValue(null, Activator.CreateInstance(kind, first)));
				}
				else
				{
					restores.Add(() => field.SetValue(null, Activator.CreateInstance(kind, true)));
				}
			}
		}
	}
}
