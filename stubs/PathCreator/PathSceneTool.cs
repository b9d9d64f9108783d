// Stand-in for Path Creator's example base class PathCreation.Examples.PathSceneTool: the tool's editor
// ran PathUpdated when the tool was shown and whenever the path changed; here that happens on OnEnable
// and on the PathCreator's pathUpdated.
using UnityEngine;

namespace PathCreation.Examples
{
    public abstract class PathSceneTool : MonoBehaviour
    {
        public PathCreator pathCreator;

        protected abstract void PathUpdated();

        void OnEnable()
        {
            if (pathCreator == null) return;
            pathCreator.pathUpdated -= PathUpdated;
            pathCreator.pathUpdated += PathUpdated;
            PathUpdated();
        }

        void OnDisable() { if (pathCreator != null) pathCreator.pathUpdated -= PathUpdated; }
    }
}
