// Stand-ins for the DOTween and YouTube player plug-ins' namespaces: the scripts import them and
// use nothing from them.
namespace DG.Tweening { }
namespace YoutubePlayer { }
