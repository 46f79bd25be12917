/*
 * Result of a share, exposing the ID of the post.
 */
namespace Facebook.Unity {
    public interface IShareResult : IResult {
        string PostId {
            get;
        }
    }
}
