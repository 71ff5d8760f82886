using UnityEngine;

// Should be implemented by components for registering them in monobehaviours
public interface IRegisteredComponent {
    /// <summary>
    /// Returns the base type a registered component is filed under.
    /// </summary>
    System.Type GetRegisteredComponentBaseClassType();
}
