/*
 * Indexes events reached through branches as well as root events. Load indexes the roots, then
 * walks each root's branches for default and failure events. Those not among the roots go into a
 * second table, which Get checks first.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.DataInterfaces;

namespace Skyless.Assets.Code.Priderel.Data
{
    /// <summary>
    /// The storylets of the content: GetAll gives the root events as loaded, Get finds any event
    /// by id, including those reached through a branch.
    /// </summary>
    public class EventRepository : ContentRepository<Event>, IEventRepository
    {
        private readonly Dictionary<int, Event> _reached = new Dictionary<int, Event>();

        public override Event Get(int id)
        {
            Event found;
            return _reached.TryGetValue(id, out found) ? found : base.Get(id);
        }

        public override void Clear()
        {
            base.Clear();
            _reached.Clear();
        }

        public override void Load(IEnumerable<Event> entities)
        {
            // Base Load calls the overridden Clear, so the reached table is emptied before the
            // roots are indexed again.
            base.Load(entities);
            foreach (var root in GetAll())
            {
                AddReached(root);
            }
        }

        private void AddReached(Event ev)
        {
            foreach (var branch in ev.ChildBranches)
            {
                foreach (var next in new[] { branch.DefaultEvent, branch.FailureEvent })
                {
                    // The same instance met again, through a cycle or a shared branch target, is
                    // skipped, which also ends the recursion.
                    if (next == null || ReferenceEquals(Get(next.Id), next))
                    {
                        continue;
                    }
                    // A different instance under an id already known, root or reached, is a
                    // content error.
                    if (Get(next.Id) != null)
                    {
                        throw new System.IO.InvalidDataException("Event " + next.Id + " appears twice in the content.");
                    }
                    _reached.Add(next.Id, next);
                    AddReached(next);
                }
            }
        }
    }
}
