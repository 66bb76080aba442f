/*
 * These tests check how condition values turn into text. CommaSeparatedValues makes a format
 * string around a joining word, and PriorityValue maps priorities to message priority numbers from
 * 1 to 5.
 */
using welnoRen.Model;
using Xunit;

namespace welnoRen.Tests
{
    public class ConditionValueTests
    {
        [Fact]
        public void CommaSeparatedValuesAreQuotedAroundAPlaceForTheJoiningWord()
        {
            CommaSeparatedValues values = new CommaSeparatedValues("a, b,,c ");

            // Each value is trimmed, empty ones are skipped and the rest are quoted; the gaps
            // between them are a {0} slot that string.Format fills with the joining word.
            Assert.Equal("\"a\" or \"b\" or \"c\"", string.Format(values.ToString(), "or"));
            Assert.Equal("a, b,,c ", values.StringValue);
            // Braces inside a value are escaped, so string.Format gives "{x}" back as it was
            // instead of treating it as a slot.
            Assert.Equal("\"{x}\"", string.Format(new CommaSeparatedValues("{x}").ToString(), "or"));
            Assert.Equal(string.Empty, new CommaSeparatedValues(null).ToString());
        }

        [Fact]
        public void PriorityIsSavedAsTheMessagePriorityNumber()
        {
            Assert.Equal("1", new PriorityValue(PriorityType.Highest).StringValue);
            Assert.Equal("5", new PriorityValue(PriorityType.Lowest).StringValue);
            Assert.Equal(PriorityType.Low, new PriorityValue("4").Value);
        }

        [Theory]
        [InlineData("")]
        [InlineData("0")]
        [InlineData("6")]
        [InlineData("high")]
        public void UnreadablePriorityGivesNormal(string attribute)
        {
            // Empty text, numbers outside 1 to 5 and words all fall back to Normal.
            Assert.Equal(PriorityType.Normal, new PriorityValue(attribute).Value);
        }
    }
}
