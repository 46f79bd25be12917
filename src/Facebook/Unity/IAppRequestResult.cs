/*
 * Result of an app request: its request ID and the recipients.
 */
namespace Facebook.Unity {
    using System.Collections.Generic;

    public interface IAppRequestResult : IResult {
        string RequestID {
            get;
        }

        IEnumerable<string> To {
            get;
        }
    }
}
