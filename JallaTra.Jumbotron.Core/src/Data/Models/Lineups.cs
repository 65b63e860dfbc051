using JallaTra.Core.Models;

namespace JallaTra.Core.Data.Models
{
}
