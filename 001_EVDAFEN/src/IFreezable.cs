namespace AssemblyCSharp
{
	/// <summary>
	/// A level object that stops itself while far from the camera window and registers with
	/// World.AddToFrozenObjects; World calls Defrost once the window comes near it again.
	/// </summary>
	public interface IFreezable
	{
		void Defrost();
	}
}
