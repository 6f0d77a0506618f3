/*
 * Three parameterless void hooks that every interactable object must implement.
 */
namespace Lore.Interfaces
{
	public interface IInteractable
	{
		void OnInteract();
		void OnEnter();
		void OnLeave();
	}
}
