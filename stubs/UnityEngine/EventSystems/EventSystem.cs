// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, event data, submit handler, ExecuteEvents).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the UI components; they live on RectTransforms.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() => isActiveAndEnabled;
	}

	/// <summary>Keeps the selected UI object; the last enabled one is current.</summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject { get; private set; }
		void OnEnable() => current = this;
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	/// <summary>Sends an event to the enabled handlers on an active object.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T handler, BaseEventData eventData);
		public static readonly EventFunction<ISubmitHandler> submitHandler = (h, d) => h.OnSubmit(d);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			var list = new List<T>();
			foreach (var c in target.GetComponents<T>()) if (!(c is Behaviour b) || b.enabled) list.Add(c);
			foreach (var h in list) functor(h, eventData);
			return list.Count > 0;
		}
	}
}
