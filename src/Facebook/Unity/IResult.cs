namespace Facebook.Unity {
    using System.Collections.Generic;

    /// <summary>
    /// Base contract for every result. Check Error and Cancelled before reading ResultDictionary,
    /// which is empty rather than null when there is no response.
    /// </summary>
    public interface IResult {

        /// <summary>
        /// Gets the error.  Returns null if no error.
        /// </summary>
        /// <value>The error.</value>
        string Error { get; }

        /// <summary>
        /// Gets the parsed response dictionary.  Empty dictionary if no response.
        /// </summary>
        /// <value>The result dictionary.</value>
        IDictionary<string, object> ResultDictionary {
            get;
        }

        /// <summary>
        /// Gets the raw result.
        /// </summary>
        /// <value>The raw result.</value>
        string RawResult {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this user cancelled the result (e.g. user did not login).
        /// </summary>
        /// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
        bool Cancelled { get; }
    }
}
