/*
 * Makes the status bar transparent and adds a coloured placeholder view of the status bar's height
 * to the content frame or decor view. The view is tagged, so later calls recolour it instead of
 * adding another. The navigation bar gets the same treatment with a view pinned to the bottom.
 * Both heights come from system dimension resources and are 0 when the resource is not found.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AView = Android.Views.View;
using Color = Android.Graphics.Color;
using Window = Android.Views.Window;

namespace Logbook.MAUI.Platforms.Android.Handlers;

public static class BarUtils
{
    const string TAG_STATUS_BAR = "TAG_STATUS_BAR"; // 状态栏Tag

    public static AView SetStatusBarColor(Activity activity, Color color) => SetStatusBarColor(activity, color, false);

    public static AView SetStatusBarColor(Activity activity, Color color, bool isDecor)
    {
        // Below KitKat, nothing changes and null is returned.
        if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.Kitkat) return null;
        TransparentStatusBar(activity.Window); //透明状态栏
        return ApplyStatusBarColor(activity.Window, color, isDecor); //添加一个与状态栏一样大小的空View
    }
    public static void TransparentStatusBar(Window window)
    {
        if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.Kitkat)
        {
            return;
        }

        if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
        {
            // On Lollipop and later, the translucent flag is cleared and the window draws the bar
            // backgrounds itself.
            window.ClearFlags(global::Android.Views.WindowManagerFlags.TranslucentStatus); //先清除透明状态
            window.AddFlags(global::Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
            // Layout flags are OR'd with the current ones so other system UI flags stay set.
            // Content then lays out under the transparent bars, which is why the placeholder views
            // are needed.
            StatusBarVisibility vis = (StatusBarVisibility)(global::Android.Views.SystemUiFlags.LayoutStable | global::Android.Views.SystemUiFlags.LayoutFullscreen);
            StatusBarVisibility old = window.DecorView.SystemUiVisibility;
            window.DecorView.SystemUiVisibility = vis | old;
            window.SetStatusBarColor(global::Android.Graphics.Color.Transparent);
            window.SetNavigationBarColor(global::Android.Graphics.Color.Transparent);
        }
        else
        {
            // KitKat has no SetStatusBarColor, so the translucent flag is used instead.
            window.AddFlags(global::Android.Views.WindowManagerFlags.TranslucentStatus);
        }
    }

    /**
	 * 生成一个和状态栏大小相同的矩形条
	 *
	 * @param window  需要设置的Window
	 * @param color   状态栏颜色值
	 * @return 状态栏矩形条
	 */
    static AView ApplyStatusBarColor(Window window, Color color, bool isDecor)
    {
        // isDecor chooses the whole decor view over the content frame as the parent.
        ViewGroup decorView = isDecor ? (ViewGroup)window.DecorView : (ViewGroup)window.FindViewById(global::Android.Resource.Id.Content);
        AView fakeStatusBarView = decorView.FindViewWithTag(TAG_STATUS_BAR);
        // A view found by tag is shown again if it is Gone and recoloured; only the Gone state is
        // undone.
        if (fakeStatusBarView != null)
        {
            if (fakeStatusBarView.Visibility == ViewStates.Gone)
            {
                fakeStatusBarView.Visibility = ViewStates.Visible;
            }
            fakeStatusBarView.SetBackgroundColor(color);
        }
        else
        {
            fakeStatusBarView = CreateStatusBarView(window.Context, color);
            decorView.AddView(fakeStatusBarView);
        }
        return fakeStatusBarView;
    }
    //状态栏 View
    static AView CreateStatusBarView(Context context, Color color)
    {
        // Uses plain layout params with no gravity, so the parent's default placement applies. If
        // the height resource is missing, the view has zero height.
        AView statusBarView = new AView(context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetStatusBarHeight(context)) };
        statusBarView.SetBackgroundColor(color);
        statusBarView.Tag = TAG_STATUS_BAR;
        return statusBarView;
    }

    /**
	 * 获取状态栏高度
	 *
	 * @param context context
	 * @return 状态栏高度
	 */
    public static int GetStatusBarHeight(Context context)
    {
        Resources resources = context.Resources;
        int resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
        // GetIdentifier returns 0 when the resource does not exist.
        if (resourceId <= 0) return 0;
        return resources.GetDimensionPixelSize(resourceId);
    }

    /**
	 * 添加导航栏背景
	 *
	 * @param window Window
	 */
    public static AView AddTransparentNavigationBar(Window window, Color color, bool isDecor = false)
    {
        ViewGroup androidContent = isDecor ? (ViewGroup)window.DecorView : (ViewGroup)window.FindViewById(global::Android.Resource.Id.Content);
        // Parallels the status bar tag, so repeat calls find and reuse one navigation bar view.
        var TAG_NAV_BAR = "TAG_NAV_BAR";
        var navigationBarView = androidContent.FindViewWithTag(TAG_NAV_BAR);
        if (navigationBarView != null)
        {
            if (navigationBarView.Visibility == ViewStates.Gone)
            {
                navigationBarView.Visibility = ViewStates.Visible;
            }
            navigationBarView.SetBackgroundColor(color);
        }
        else
        {
            navigationBarView = CreateNavigationBarView(window.Context, color);
            navigationBarView.Tag = TAG_NAV_BAR;
            // Bottom gravity puts the view along the lower edge, since this bar sits at the bottom
            // of the screen.
            FrameLayout.LayoutParams rect = new FrameLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent, GetNavigationBarHeight(window.Context))
            {
                Gravity = GravityFlags.Bottom
            };
            navigationBarView.LayoutParameters = rect;
            androidContent.AddView(navigationBarView);
        }
        return navigationBarView;
    }

    /** @return 导航栏高度 */
    public static int GetNavigationBarHeight(Context context)
    {
        int result = 0;
        Resources resources = context.Resources;
        int resourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
        // Gives 0 when the system defines no navigation_bar_height resource.
        if (resourceId > 0)
        {
            result = resources.GetDimensionPixelSize(resourceId);
        }
        return result;
    }

    /** @return 导航栏 View */
    static AView CreateNavigationBarView(Context context, Color color)
    {
        AView navigationBarView = new AView(context);
        navigationBarView.SetBackgroundColor(color);
        return navigationBarView;
    }
}
