/*
 * Contract: implementers return a Type via GetRegisteredComponentBaseClassType.
 */
using System;

public interface IRegisteredComponent {
	Type GetRegisteredComponentBaseClassType();
}
