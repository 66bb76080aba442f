/*
 * Adding Statistic(3, 50) and Statistic(4, 50) gives value 7 and rate 7/50 = 0.14, and Empty plus
 * a statistic answers that same instance.
 */
using welnoRen.Model.Tracking;
using Xunit;

namespace welnoRen.Tests
{
    public class StatisticTests
    {
        [Fact]
        public void SumOverTheSameTotalAddsValuesAndKeepsTheRate()
        {
            Statistic sum = new Statistic(3, 50) + new Statistic(4, 50);

            Assert.Equal(7, sum.Value);
            Assert.Equal(0.14f, sum.Rate, 3);
            Assert.Same(sum, Statistic.Empty + sum);
        }
    }
}
