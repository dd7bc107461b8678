/*
 * Describes a callable function: its ids, display text, license, pricing, input parameters and two
 * sets of global constraints. One set is for normal use and the other for free use. Create builds
 * an instance from a space-separated id string. GetActiveConstraints picks the set that applies to
 * the caller.
 */
using System.Text.Json.Serialization;
using System.Numerics;
using System.Diagnostics.CodeAnalysis;

using System.Buffers;

using Elnebex.Lib.Objects.Functions.Pricing;
using Elnebex.Lib.Objects.Functions.Constraints;

using Elnebex.Utils;

namespace Elnebex.Lib.Meta;

public class ElnebexFunction
{
	[AllowNull] public string Id;
	[AllowNull] public string License;
	[AllowNull] public string[] IdAliases;
	[AllowNull] public string Name;
	[AllowNull] public string Description;
	[AllowNull] public string DescriptionMore;
	[AllowNull] public string PoweredBy;
	[AllowNull] public IPricing Pricing;
	[AllowNull] public ElnebexParameter[] Inputs;
	[AllowNull] public ElnebexGlobalConstraint[] Constraints;
	[AllowNull] public ElnebexGlobalConstraint[] ConstraintsFree;

	public ElnebexGlobalConstraint[] GetActiveConstraints(bool isFree)
	{
		if (isFree)
		{
			// For free callers the free set comes first, then the normal set, then an empty array,
			// so the result is never null.
			return ConstraintsFree ?? Constraints ?? Array.Empty<ElnebexGlobalConstraint>();
		}

		return Constraints ?? Array.Empty<ElnebexGlobalConstraint>();
	}

	public static ElnebexFunction Create(
		string ids, string name, string license, string poweredBy, IPricing pricing,
		string description, string descriptionMore,
		ElnebexGlobalConstraint[]? constraints, ElnebexGlobalConstraint[]? constraintsFree,
		IEnumerable<ElnebexParameter> inputs
		)
	{
		// License and both constraint arrays may be null, and every other reference argument is
		// rejected.
		if (ids == null || name == null || poweredBy == null || pricing == null || description == null || descriptionMore == null || inputs == null)
		{
			throw new ArgumentNullException();
		}
		
		// The first token becomes Id and the rest become aliases, so "upscale up x4" gives Id
		// "upscale" and aliases ["up", "x4"]. Two spaces in a row produce an empty alias.
		string[] idParts = ids.Split(' ');
		return new ElnebexFunction
		{
			Id = idParts[0],
			IdAliases = idParts.Skip(1).ToArray(),
			Name = name,
			License = license,
			PoweredBy = poweredBy,
			Pricing = pricing,
			
			Description = description,
			DescriptionMore = descriptionMore,
			
			Inputs = inputs.ToArray(),
			
			Constraints = constraints,
			ConstraintsFree = constraintsFree,
		};
	}
}
