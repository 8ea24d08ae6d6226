/*
 * Two single-member interfaces: a load-state flag and a data-context setter.
 */
namespace SRF.Service
{
    public interface IAsyncService
    {
        bool IsLoaded { get; }
    }
}

namespace SRF.UI.Layout
{
    public interface IVirtualView
    {
        void SetDataContext(object data);
    }
}
