// Stand-in for the TapJoy SDK wrapper's callback: called with the points an offer earned.
public delegate void KWTapJoyCallback(int points);
