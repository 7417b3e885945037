using System.Runtime.InteropServices;
using dalraRa.BAInterfaces;

namespace dalraRa.Repository
{
    /// <summary>
    /// Hands out the repository to code that creates it by its ProgID
    /// ("dalraRa.Repository.BARepositoryFactory"): the user's default repository.
    /// </summary>
    [Guid("4D0C5F1E-2B7A-4E55-9C1D-7F3A6B8E2C90")]
    [ComVisible(true)]
    [ProgId("dalraRa.Repository.BARepositoryFactory")]
    public class BARepositoryFactory : IBARepositoryFactory
    {
        public IBARepository Repository
        {
            get { return BARepository.Default; }
        }
    }
}
