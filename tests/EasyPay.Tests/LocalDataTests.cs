/*
 * Checks that a value set in the current environment's local data reads back unchanged, and reads
 * as null or empty once it is removed.
 */
using EasyPay.Tool;
using Xunit;

namespace EasyPay.Tests
{
    public class LocalDataTests
    {
        [Fact]
        public void ValueIsKeptUntilRemoved()
        {
            var localData = LocalDataFactory.GetLocalDataByCurrentEnv();

            localData.SetValue("usetime", "42");
            Assert.Equal("42", localData.GetValue("usetime"));

            localData.RemoveValue("usetime");
            Assert.True(string.IsNullOrEmpty(localData.GetValue("usetime")));
        }
    }
}
