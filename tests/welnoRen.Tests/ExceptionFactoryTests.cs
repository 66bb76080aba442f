/*
 * ExceptionFactory.GetException turns refused access into AccessDeniedException and returns every
 * other exception here as the same object.
 */
using System;
using System.Runtime.InteropServices;
using welnoRen.Model.Exceptions;
using Xunit;

namespace welnoRen.Tests
{
    public class ExceptionFactoryTests
    {
        [Fact]
        public void RefusedAccessBecomesAccessDenied()
        {
            Assert.IsType<AccessDeniedException>(ExceptionFactory.GetException(new UnauthorizedAccessException()));
            // 0x80070005 is the HRESULT for access denied, so a COM error with that code counts as
            // refused access too.
            Assert.IsType<AccessDeniedException>(ExceptionFactory.GetException(new COMException("denied", unchecked((int)0x80070005))));
        }

        [Fact]
        public void OtherErrorsAreShownAsTheyAre()
        {
            Exception engineError = new COMException("list not found", unchecked((int)0xC0EA0825));
            Exception pageError = new ApplicationException("bad input");

            // Assert.Same checks that the very instance comes back, not a wrapper around it.
            Assert.Same(engineError, ExceptionFactory.GetException(engineError));
            Assert.Same(pageError, ExceptionFactory.GetException(pageError));
        }
    }
}
