/*
 * Comparison relations for conditions, from equality and ordering to text, set, null, empty and
 * range tests; Is, being 0, is the default.
 */
namespace welnoRen.Model
{
	public enum RelationType
	{
		Is,
		IsNot,
		Matches,
		DoesNotMatch,
		IsLower,
		IsLowerOrEqual,
		IsHigher,
		IsHigherOrEqual,
		BeginsWith,
		EndsWith,
		IsAtMost,
		IsAtLeast,
		Contains,
		DoesNotContain,
		ContainsAny,
		ContainsAll,
		DoesNotContainAny,
		DoesNotContainAll,
		IsNull,
		IsNotNull,
		IsAnniversary,
		IsEmpty,
		IsNotEmpty,
		IsBetween,
		Unknown
	}
}
