namespace Perst { }
