using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MGUIElements;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WindowTests
	{
		// Every window class that builds itself from its layout: constructed as its callers do (numbers for the
		// margins), each looked-up child is there, or the constructor would throw on it.
		[Fact]
		public void EveryWindowLoadsItsLayout()
		{
			PlayerLoop.Reset();
			MGUIManager.Instance.RegisterRes();
			while (!MGUIManager.Instance.IsLoaded)
			{
				MGUIManager.Instance.LoadOnce();
			}
			MLDB.Instance.RegisterRes();
			while (!MLDB.Instance.IsLoaded)
			{
				MLDB.Instance.LoadOnce();
			}
			List<string> failures = new List<string>();
			int nBuilt = 0;
			// Covers every concrete MWindow in the GUI assembly.
			foreach (Type type in typeof(MGUIManager).Assembly.GetTypes().Where(t => typeof(MWindow).IsAssignableFrom(t) && !t.IsAbstract))
			{
				foreach (ConstructorInfo ctor in type.GetConstructors())
				{
					ParameterInfo[] ps = ctor.GetParameters();
					// && binds tighter than ||. A parameterless constructor is skipped only when
					// another exists, and any constructor with a non-primitive parameter is
					// skipped.
					if (ps.Length == 0 && type.GetConstructors().Length > 1 || !ps.All(p => p.ParameterType.IsPrimitive))
					{
						continue;
					}
					try
					{
						// Every parameter gets the number 60, converted to its type.
						ctor.Invoke(ps.Select(p => Convert.ChangeType(60, p.ParameterType)).ToArray());
						nBuilt++;
					}
					catch (TargetInvocationException e)
					{
						// Invoke wraps the constructor's exception. The first stack line points at
						// the lookup that threw.
						failures.Add(type.Name + ": " + e.InnerException.GetType().Name + " " + e.InnerException.Message + " " + e.InnerException.StackTrace.Split('\n')[0]);
					}
				}
			}
			Assert.True(failures.Count == 0, string.Join("\n", failures));
			// Guards against a scan that finds too few windows to mean anything.
			Assert.True(nBuilt > 100, nBuilt + " windows built");
		}
	}
}
