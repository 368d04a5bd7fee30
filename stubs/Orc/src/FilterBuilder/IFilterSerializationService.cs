// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.FilterBuilder
{
    public interface IFilterSerializationService
    {
        Task<FilterSchemes> LoadFiltersAsync(string fileName);

        Task SaveFiltersAsync(string fileName, FilterSchemes filterSchemes);
    }
}
