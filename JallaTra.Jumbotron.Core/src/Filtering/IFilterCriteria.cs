/*
 * Filter contract: a predicate over TData, a set-values flag and a Changed event.
 */
using System;

namespace JallaTra.Core.Data
{
    public interface IFilterCriteria<TData>
    {
        event EventHandler Changed;

        bool HasAnySetValues { get; }

        Func<TData, bool> Predicate { get; }
    }
}
