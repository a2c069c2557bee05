/*
 * Exception type that the clipping code raises, carrying only a message string.
 */
namespace ClipperLib
{
    using System;

    #region ClipperBase

    internal class ClipperException : System.Exception
    {
        public ClipperException(string description) : base(description) { }
    }

    #endregion
}
