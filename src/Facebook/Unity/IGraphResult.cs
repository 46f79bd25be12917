namespace Facebook.Unity {
    using System.Collections.Generic;

    /// <summary>
    /// A graph response may arrive as a list or as a texture besides the base dictionary.
    /// </summary>
    public interface IGraphResult : IResult {
        /// <summary>
        /// Gets the response list
        /// </summary>
        /// <value>The result list</value>
        IList<object> ResultList {
            get;
        }

        /// <summary>
        /// Gets the texture result
        /// </summary>
        /// <value>The texture</value>
        UnityEngine.Texture2D Texture {
            get;
        }
    }
}
