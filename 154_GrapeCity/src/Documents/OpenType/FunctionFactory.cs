/*
 * Turns a function name into a new evaluator object through a static table of creator delegates,
 * built once when the class is first used. Create looks the name up while ignoring case and runs
 * the matching delegate. A name not in the table yields null rather than an exception. Each call
 * builds a fresh instance, so callers never share evaluator state through this factory.
 */
namespace GrapeCity.Documents.OpenType
{
	using System;
	using System.Collections.Generic;

	internal sealed class FunctionFactory
	{
		/// <summary>
		/// Most evaluator types serve several names and receive the name in their constructor,
		/// while the last seven entries take no argument. Keys compare with OrdinalIgnoreCase, so a
		/// differently cased name finds the same entry. If two names were equal ignoring case, the
		/// initializer's Add would throw and the class could not initialize.
		/// </summary>
		private static readonly Dictionary<string,Creator2> creators = new Dictionary<string,Creator2>(StringComparer.OrdinalIgnoreCase){
			{
				FunctionNames.a,
				()=>new ConstantEvaluator(FunctionNames.a)
			},
			{
				FunctionNames.k,
				()=>new ConstantEvaluator(FunctionNames.k)
			},
			{
				FunctionNames.u,
				()=>new ConstantEvaluator(FunctionNames.u)
			},
			{
				FunctionNames.b,
				()=>new RangeEvaluator(FunctionNames.b)
			},
			{
				FunctionNames.l,
				()=>new RangeEvaluator(FunctionNames.l)
			},
			{
				FunctionNames.v,
				()=>new RangeEvaluator(FunctionNames.v)
			},
			{
				FunctionNames.c,
				()=>new UnaryEvaluator(FunctionNames.c)
			},
			{
				FunctionNames.m,
				()=>new UnaryEvaluator(FunctionNames.m)
			},
			{
				FunctionNames.w,
				()=>new UnaryEvaluator(FunctionNames.w)
			},
			{
				FunctionNames.j,
				()=>new BinaryEvaluator(FunctionNames.j)
			},
			{
				FunctionNames.t,
				()=>new BinaryEvaluator(FunctionNames.t)
			},
			{
				FunctionNames.ag,
				()=>new BinaryEvaluator(FunctionNames.ag)
			},
			{
				FunctionNames.d,
				()=>new TernaryEvaluator(FunctionNames.d)
			},
			{
				FunctionNames.n,
				()=>new TernaryEvaluator(FunctionNames.n)
			},
			{
				FunctionNames.x,
				()=>new TernaryEvaluator(FunctionNames.x)
			},
			{
				FunctionNames.e,
				()=>new ArrayEvaluator(FunctionNames.e)
			},
			{
				FunctionNames.o,
				()=>new ArrayEvaluator(FunctionNames.o)
			},
			{
				FunctionNames.y,
				()=>new ArrayEvaluator(FunctionNames.y)
			},
			{
				FunctionNames.ah,
				()=>new ReferenceEvaluator(FunctionNames.ah)
			},
			{
				FunctionNames.ai,
				()=>new ReferenceEvaluator(FunctionNames.ai)
			},
			{
				FunctionNames.aj,
				()=>new ReferenceEvaluator(FunctionNames.aj)
			},
			{
				FunctionNames.g,
				()=>new TextEvaluator(FunctionNames.g)
			},
			{
				FunctionNames.q,
				()=>new TextEvaluator(FunctionNames.q)
			},
			{
				FunctionNames.aa,
				()=>new TextEvaluator(FunctionNames.aa)
			},
			{
				FunctionNames.h,
				()=>new LogicalEvaluator(FunctionNames.h)
			},
			{
				FunctionNames.r,
				()=>new LogicalEvaluator(FunctionNames.r)
			},
			{
				FunctionNames.ab,
				()=>new LogicalEvaluator(FunctionNames.ab)
			},
			{
				FunctionNames.i,
				()=>new DateEvaluator(FunctionNames.i)
			},
			{
				FunctionNames.s,
				()=>new DateEvaluator(FunctionNames.s)
			},
			{
				FunctionNames.ac,
				()=>new DateEvaluator(FunctionNames.ac)
			},
			{
				FunctionNames.f,
				()=>new ErrorEvaluator(FunctionNames.f)
			},
			{
				FunctionNames.p,
				()=>new ErrorEvaluator(FunctionNames.p)
			},
			{
				FunctionNames.z,
				()=>new ErrorEvaluator(FunctionNames.z)
			},
			{
				FunctionNames.ad,
				()=>new NameEvaluator()
			},
			{
				FunctionNames.ae,
				()=>new CountEvaluator()
			},
			{
				FunctionNames.af,
				()=>new SumEvaluator()
			},
			{
				FunctionNames.ak,
				()=>new AverageEvaluator()
			},
			{
				FunctionNames.al,
				()=>new MinEvaluator()
			},
			{
				FunctionNames.am,
				()=>new MaxEvaluator()
			},
			{
				FunctionNames.an,
				()=>new NowEvaluator()
			}
		};
		/// <summary>
		/// Callers must check for null, which signals an unknown name; a null name itself makes the
		/// dictionary lookup throw ArgumentNullException.
		/// </summary>
		public static Evaluator Create(string name)
		{
			Creator2 creator;
			// TryGetValue avoids the KeyNotFoundException that the dictionary indexer would raise
			// for a missing name.
			if (!FunctionFactory.creators.TryGetValue(name,out creator)) 
			{
				return null;
			}
			// The delegate runs on every call, so two calls with the same name return two distinct
			// objects.
			return creator();
		}
		/// <summary>
		/// A parameterless delegate type lets each table entry defer construction until Create asks
		/// for it.
		/// </summary>
		private delegate Evaluator Creator2();
	}
}
