using System.Threading.Tasks;
using PCLStorage;

namespace Micro.Pi.Interfaces
{
    public interface IFileService
    {
        /// <summary>
        /// The folder that converted files are written to.
        /// </summary>
        IFolder RootFolder { get; }

        /// <summary>
        /// Lets the user choose a file; gives its path, or null when cancelled.
        /// </summary>
        Task<string> PickFile();
    }
}
