namespace syvidor {
    using System;
    
    
    /// <summary>
    /// Values are single bits and combine bitwise; for example, Control | Shift = 6.
    /// </summary>
    [Flags()]
    public enum ModifierKeys : uint {
        
        /// <summary>Either ALT key must be held down.</summary>
        Alt = 1,
        
        /// <summary>Either CTRL key must be held down.</summary>
        Control = 2,
        
        /// <summary>Either SHIFT key must be held down.</summary>
        Shift = 4,
        
        /// <summary>Either WINDOWS key was held down. These keys are labeled with the Windows logo. Keyboard shortcuts that involve the WINDOWS key are reserved for use by the operating system.</summary>
        Win = 8,
    }
    
    /// <summary>
    /// These numeric values are what EDMODE sends, and EDMODE? replies are cast straight back to
    /// them.
    /// </summary>
    public enum R3PExtDispMode {
        
        Off = 0,
        
        Time = 1,
        
        RaceID = 2,
        
        Both = 3,
    }
    
    /// <summary>
    /// Kind is stored on each input status entry; keep the numbers stable.
    /// </summary>
    public enum R3PInputKind {
        
        Wireless = 0,
        
        Wired = 1,
    }
}
