// Stand-in for the DOTween plug-in (not the plug-in itself): the scripts import its namespace and
// call nothing of it.
namespace DG.Tweening { }
