// Stand-in for the maker's device library: a simulated device described by device files
// (one XML file per device), not the real library.
using HERMES.Interface;

namespace HERMES.Parametereditor
{
    /// <summary>
    /// The maker's parameter editor is not rebuilt: this only keeps the interface it is given.
    /// </summary>
    public class PlugInParametereditor
    {
        private HERMESParaInterface ParaInterface;

        public void Initialize(HERMESParaInterface paraInterface, object x)
        {
            ParaInterface = paraInterface;
        }
    }
}
