/*
 * Delegate types for events: the player and game handlers take any arguments, the session handler
 * takes none, and the data handlers take a Hashtable.
 */
using System.Collections;

public delegate void PlayerEventHandler(params object[] args);
public delegate void GameEventHandler(params object[] args);
public delegate void SessionEventHandler();
public delegate void SessionDataEventHandler(Hashtable data);
public delegate void NetworkDataEventHandler(Hashtable data);
