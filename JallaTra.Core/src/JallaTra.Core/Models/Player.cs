/*
 * Closes the generic Player over Salary so callers need no type argument.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Core.Models
{
    public class Player : Player<Salary>
    {
        public Player(List<Salary> salaries) : base(salaries)
        {
        }
    }
}
