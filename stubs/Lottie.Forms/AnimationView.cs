// Stand-in for Lottie.Forms (3.x shape): AnimationView keeps the animation file, playback flags and state; nothing is drawn.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), null);
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty LoopProperty = BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty IsPlayingProperty = BindableProperty.Create(nameof(IsPlaying), typeof(bool), typeof(AnimationView), false);

        public string Animation { get => (string)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
        public bool Loop { get => (bool)GetValue(LoopProperty); set => SetValue(LoopProperty, value); }
        public bool IsPlaying { get => (bool)GetValue(IsPlayingProperty); set => SetValue(IsPlayingProperty, value); }

        /// <summary>
        /// Play and Pause only set IsPlaying, whereas Lottie plays or halts the animation file.
        /// With no frames advancing, IsPlaying stays true until Pause even when Loop is false.
        /// </summary>
        public void Play() => IsPlaying = true;
        public void Pause() => IsPlaying = false;

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && AutoPlay && !IsPlaying)
                Play();
        }
    }
}
