/*
 * Delegate types for adding and removing a projection, each with the standard sender and EventArgs
 * signature.
 */
using System;
using Android.Content;

namespace JallaTra.Android.PlayerPool
{
    public delegate void AddProjectionEventHandler(object sender, EventArgs e);
    public delegate void RemoveProjectionEventHandler(object sender, EventArgs e);
}
