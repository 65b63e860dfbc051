using System;

namespace JallaTra.Core.Data
{
    public abstract class FilterCriteria<TData> : IFilterCriteria<TData>
    {
        public event EventHandler Changed;

        public Func<TData, bool> Predicate
        {
            get
            {
                // Predicates is read once here, so the returned function keeps that array even if
                // the property later changes.
                var predicates = Predicates;
                return item =>
                {
                    // Evaluate each of our predicates in turn. If none return
                    // false, we know the item matches our filter criteria.
                    foreach (var predicate in predicates)
                        if (!predicate(item))
                            return false;
                    // With no predicates, every item matches.
                    return true;
                };
            }
        }

        public abstract bool HasAnySetValues { get; }
        protected abstract Func<TData, bool>[] Predicates { get; }

        protected virtual void DidChange()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
