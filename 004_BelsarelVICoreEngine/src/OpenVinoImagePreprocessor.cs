/*
 * Resizes image batches to a model's default input size and back again. ResizeImages records the
 * first image's size in a field that ReverseResizeImage later reads. On a given instance,
 * ResizeImages must therefore run before ReverseResizeImage, and each later ResizeImages call
 * replaces the recorded size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine;

public class OpenVinoImagePreprocessor
{
    public int DefaultImageWidth { get; private set; }
    public int DefaultImageHeight { get; private set; }

    public OpenVinoImagePreprocessor(int defaultImageWidth, int defaultImageHeight)
    {
        DefaultImageWidth = defaultImageWidth;
        DefaultImageHeight = defaultImageHeight;
    }

    /// <summary>
    /// Returns true when either dimension differs from the default size.
    /// </summary>
    public bool NeedsAdjustImageSize(IImage image)
    {
        if (image == null)
            throw new ArgumentNullException(nameof(image));
        if (image.Width != DefaultImageWidth || image.Height != DefaultImageHeight)
            return true;
        else
            return false;
    }

    Size size;

    public Dictionary<IImage, IImage> ResizeImages(IReadOnlyList<IImage> images)
    {
        if (images == null)
            throw new ArgumentNullException(nameof(images));
        if (images.Count == 0)
            throw new ArgumentOutOfRangeException(nameof(images));

        size.Width = images[0].Width;
        size.Height = images[0].Height;

        // Keys are the resized copies and values are the originals, so callers can map each output
        // back to its source image.
        var resizedImages = new Dictionary<IImage, IImage>();
        try
        {
            foreach (var image in images)
            {
                resizedImages.Add(image.CreateResizedImage(DefaultImageWidth, DefaultImageHeight, ResizeMode.Default), image);
            }
            return resizedImages;
        }
        catch (Exception ex)
        {
            LogManager.Logger.Error("Resize images failed.", ex);
            // If a resize fails, the copies made so far are disposed before rethrowing, leaving
            // the caller nothing to clean up.
            foreach (var image in resizedImages.Keys)
                image.Dispose();
            throw;
        }
    }

    public IImage ReverseResizeImage(IImage image)
    {
        if (image == null)
            throw new ArgumentNullException(nameof(image));

        return image.CreateResizedImage(size.Width, size.Height, ResizeMode.Reverse);
    }
}
