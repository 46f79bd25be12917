/*
 * Result passed to deferred app link callbacks, carrying the link URL, target URL, ref value and
 * extras.
 */
namespace Facebook.Unity {
    using System.Collections.Generic;

    public interface IAppLinkResult : IResult {
        string Url {
            get;
        }

        string TargetUrl {
            get;
        }

        string Ref {
            get;
        }

        IDictionary<string, object> Extras {
            get;
        }
    }
}
