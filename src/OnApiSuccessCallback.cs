using System.Collections;

public delegate void OnApiSuccessCallback(Hashtable response);
