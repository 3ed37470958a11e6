using UnityEngine;

public static class FontHandler {
	// The loaded fonts
	static Font chalkduster = null;

	// Loads the fonts onto the memory
	public static void LoadFonts() {
		chalkduster = (Font)Resources.Load("Fonts/Chalkduster/Chalkduster_56");
	}

	// Returns the Chalkduster font
	public static Font RequestChalkduster(int size) {
		// The size argument is ignored. This returns null until LoadFonts has run.
		return chalkduster;
	}
}
