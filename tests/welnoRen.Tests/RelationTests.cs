/*
 * Tests that a Relation made from a string reads its type regardless of case and writes its name
 * back, that unreadable strings give Unknown with no value needed, which types need a value, and
 * how equality and hashing treat relations.
 */
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    public class RelationTests
    {
        [Fact]
        public void RelationAttributeIsReadByNameIgnoringCaseAndWrittenBack()
        {
            Assert.Equal(RelationType.IsNot, new Relation("isnot").Type);
            Assert.Equal("Contains", new Relation("Contains").StringValue);
            // Round trip: the StringValue written for IsBetween parses back to IsBetween.
            Assert.Equal(RelationType.IsBetween, new Relation(new Relation(RelationType.IsBetween).StringValue).Type);
        }

        [Theory]
        [InlineData("bogus")]
        [InlineData("3")]
        public void UnreadableAttributeGivesUnknownWithoutValue(string attribute)
        {
            Relation relation = new Relation(attribute);

            Assert.Equal(RelationType.Unknown, relation.Type);
            Assert.False(relation.NeedValue);
        }

        [Fact]
        public void RelationsBeforeIsNullNeedAValue()
        {
            Assert.True(new Relation(RelationType.Is).NeedValue);
            Assert.True(new Relation(RelationType.DoesNotContainAll).NeedValue);
            Assert.False(new Relation(RelationType.IsNull).NeedValue);
            Assert.False(new Relation(RelationType.IsEmpty).NeedValue);
            Assert.False(new Relation(RelationType.IsBetween).NeedValue);
        }

        [Fact]
        public void RelationsOfTheSameTypeAreEqual()
        {
            Relation parsed = new Relation("is");

            Assert.True(parsed == new Relation(RelationType.Is));
            Assert.Equal(new Relation(RelationType.Is).GetHashCode(), parsed.GetHashCode());
            Assert.True(parsed != new Relation(RelationType.IsNot));
            Assert.False(parsed == null);
            // The == operator accepts null on both sides, and a parsed relation never equals null.
            Assert.True((Relation)null == null);
        }
    }
}
