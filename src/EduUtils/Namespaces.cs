// Namespaces of the library that the games import but that hold nothing the games use.

namespace EduUtils.Data { }

namespace EduUtils.DAO { }

namespace EduUtils.Chonks { }

namespace EduUtils.Extension { }

namespace EduUtils.Tweens.TweenToCoroutine { }

namespace EduUtils.Visual.LabelColor { }
