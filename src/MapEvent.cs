/*
 * Holds a sid with event id and event type arrays, plus a static lookup by int key.
 */
using System.Collections.Generic;

public class MapEvent {

	public int sid;
	public int[] eventId;
	public int[] eventType;

	public static Dictionary<int, MapEvent> manager = new Dictionary<int, MapEvent>();
}
